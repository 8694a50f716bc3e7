// Stand-in of the configuration editor assembly (ScanConfig.dll): only the members the library
// reaches, giving the default configuration of a scanner type.
using System.Xml;

namespace Mobile
{
    public class ScanConfig
    {
        private string scannerType;

        public void init(string scannerType, int[] hiddenItems)
        {
            this.scannerType = scannerType;
        }

        /// <summary>
        /// The default configuration changes no parameter: a ROOT holding one empty FOLDER named
        /// after the scanner type.
        /// </summary>
        public string GetConfigString()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement folder = doc.CreateElement("FOLDER");
            folder.SetAttribute("strName", scannerType);
            doc.AppendChild(doc.CreateElement("ROOT")).AppendChild(folder);
            return doc.OuterXml;
        }
    }
}
