/*
 * A single entry point that takes any number of untyped arguments as one message.
 */
namespace Priravex.BusinessLibrary.Mesh
{
    public interface IHandler
    {
        void HandleMessage(params object[] list);
    }
}
