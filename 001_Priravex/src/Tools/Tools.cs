/*
 * Writes a dictionary to a local-storage file as XML, replacing any file with the same name. Each
 * entry becomes an XmlItem element under an xmlItems root, with name and value attributes; an
 * empty dictionary writes a root element with no children.
 */
using PCLStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Priravex.Tools
{
    public class Tools
    {

        public static async Task SaveFile(String fileStr, Dictionary<String, String> xmlItems)
        {
            IFile file = await FileSystem.Current.LocalStorage.CreateFileAsync(fileStr, CreationCollisionOption.ReplaceExisting);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(XmlItem[]), new XmlRootAttribute() { ElementName = "items" });
            XElement xml = new XElement("xmlItems",
                                        from x in xmlItems
                                        select new XElement("XmlItem",
                                                            new XAttribute("name", x.Key),
                                                            new XAttribute("value", x.Value)));

            await file.WriteAllTextAsync(xml.ToString());
        }
    }

    public class XmlItem
    {
        [XmlAttribute]
        public String name;
        [XmlAttribute]
        public String value;
    }
}
