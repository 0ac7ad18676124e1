// Stands in for PCLAppConfig: the appSettings of the App.config beside the program.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml.Linq;

namespace PCLAppConfig
{
    public static class ConfigurationManager
    {
        public static NameValueCollection AppSettings { get; private set; }

        public static void Initialise(Stream configStream)
        {
            var settings = new NameValueCollection();
            using (configStream)
                foreach (var add in XDocument.Load(configStream).Root.Element("appSettings").Elements("add"))
                    settings[(string)add.Attribute("key")] = (string)add.Attribute("value");
            AppSettings = settings;
        }
    }
}

namespace PCLAppConfig.FileSystemStream
{
    public static class PortableStream
    {
        public static Stream Current => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "App.config"));
    }
}
