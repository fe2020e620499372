using System.Xml.XPath;

namespace SetLogger
{
    class Program
    {
        static void Main(string[] args)
        {
            // The worker keeps the arguments, but modify reads only the array passed to it here.
            Worker w = new Worker(args);
            w.modify(args);
        }
    }
}
