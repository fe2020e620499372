/*
 * Edits a log4net XML configuration file in place from command-line arguments: the file path, then
 * the root level, an appender name and its Threshold, and a logger name and its level. The
 * argument count picks the branch. Each branch loads the whole document, changes it in memory,
 * closes the reader and saves back over the same file.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace SetLogger
{
    class Worker
    {

        public string[] arguments;

        public Worker(string[] args)
        {
            arguments = args;
            
        }

        /// <summary>
        /// Edits happen only for 2, 4 or 6 arguments. With 0 it prints usage, with 3, 5 or more
        /// than 6 it returns silently, and with 1 it only checks that the file exists.
        /// </summary>
        public void modify(string[] args)
        {
            // Reading the path before the length checks means an empty array gives an empty path
            // instead of an index error.
            string file = args.Length > 0 ? args[0] : string.Empty;

            {
                if (args.Length == 0)
                {
                    Console.WriteLine("Arguments: File DEBUG\\ERROR\\LEAVE for root level");
                    Console.WriteLine("Arguments: File DEBUG\\ERROR\\LEAVE AppenderName DEBUG\\ERROR\\LEAVE");
                    Console.WriteLine("Arguments: File DEBUG\\ERROR\\LEAVE AppenderName DEBUG\\ERROR\\LEAVE Loggername DEBUG\\ERROR");
                    return;
                }
                if (args.Length == 3)
                {
                    return;
                }
                if (args.Length == 5)
                {
                    return;
                }
                if (args.Length > 6)
                {
                    return;
                }
                //Does file exist?
                if (!File.Exists(file))
                {
                    Console.WriteLine("File does not exist");
                    return;
                }
                if (args.Length == 2)
                {
                    // With arguments "log.config ERROR", the value attribute of the root level
                    // element becomes ERROR and the file is rewritten.
                    XmlReader xmlReader = XmlReader.Create(file);
                    XElement xe = XElement.Load(xmlReader);

                    if (args[1] != "LEAVE")
                    {
                        xe.XPathSelectElement("//log4net/root/level").Attribute("value").SetValue(args[1]);
                    }
                      
                    // Closing the reader first releases its handle on the file, so Save can
                    // overwrite the same path.
                    xmlReader.Close();
                    xe.Save(file);

                }
                if (args.Length == 4)
                {

                    XmlReader xmlReader = XmlReader.Create(file);
                    XElement xe = XElement.Load(xmlReader);


                    if (args[1] != "LEAVE")
                    {
                        xe.XPathSelectElement("//log4net/root/level").Attribute("value").SetValue(args[1]);
                    }
                    // Takes the first element named appender anywhere in the tree whose name
                    // attribute equals args[2]. An element without that attribute casts to null
                    // and never matches.
                    XElement appenderNode = xe.DescendantsAndSelf("appender").FirstOrDefault(x => (string)x.Attribute("name") == args[2]);
                    
                    // Returning here skips Save, so the root level change made above is discarded
                    // as well.
                    if (appenderNode == null)
                    {
                        xmlReader.Close();
                        return;
                    }
                    if (args[3] != "LEAVE")
                    {
                        // Creates a missing Threshold child, so the SetValue below always finds an
                        // element to write to.
                        if (appenderNode.XPathSelectElement("Threshold") == null)
                        {
                            appenderNode.Add(new XElement("Threshold", new XAttribute("value", args[3])));
                        }
                        appenderNode.XPathSelectElement("Threshold").Attribute("value").SetValue(args[3]);
                    }

                    
                    xmlReader.Close();
                    xe.Save(file);
                }
                if (args.Length == 6)
                {
                    XmlReader xmlReader = XmlReader.Create(file);
                    XElement xe = XElement.Load(xmlReader);

                    if (args[1] != "LEAVE")
                    {
                        xe.XPathSelectElement("//log4net/root/level").Attribute("value").SetValue(args[1]);
                    }
                    // The appender is looked up only when its level is not LEAVE. With LEAVE, an
                    // unknown appender name does not stop the logger update.
                    if (args[3] != "LEAVE")
                    {
                        XElement appenderNode = xe.DescendantsAndSelf("appender").FirstOrDefault(x => (string)x.Attribute("name") == args[2]);
                        
                        if (appenderNode == null)
                        {
                            xmlReader.Close();
                            return;
                        }
                        if (appenderNode.XPathSelectElement("Threshold") == null)
                        {
                            appenderNode.Add(new XElement("Threshold", new XAttribute("value", args[3])));
                        }
                        appenderNode.XPathSelectElement("Threshold").Attribute("value").SetValue(args[3]);
                    }
                    XElement loggerNode = xe.DescendantsAndSelf("logger").FirstOrDefault(x => (string)x.Attribute("name") == args[4]);
                    
                    // With no logger named args[4], it returns before Save, so the root and
                    // appender edits are lost.
                    if (loggerNode == null)
                    {
                        xmlReader.Close();
                        return;
                    }

                    // A logger without a level child gets one created from args[5]; an existing
                    // level is overwritten.
                    if (loggerNode.XPathSelectElement("level") == null)
                    {
                        loggerNode.Add(new XElement("level", new XAttribute("value", args[5])));
                    }
                    loggerNode.XPathSelectElement("level").Attribute("value").SetValue(args[5]);

                    
                    xmlReader.Close();
                    xe.Save(file);
                }
                           
            }
            
        }       
    }
}
