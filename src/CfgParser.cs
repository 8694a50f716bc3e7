/*
 * Walks a configuration XML string and reports each enabled parameter to an ApplyTo callback,
 * bracketed by StartParsing and FinishParsing calls. FOLDER and ROOT elements are only containers
 * and are descended into; every other node is checked as a possible parameter.
 */
using System;
using System.Xml;

namespace velrara.datacapture {
    internal class CfgParser {
        public void Parse(string xmltext, ApplyTo applyTo) {
            applyTo.StartParsing();
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the text are not fetched while
            // the document loads.
            doc.XmlResolver = null;
            doc.InnerXml = xmltext;
            // If loading or any node throws, FinishParsing is not reached.
            this.Parse(doc.DocumentElement, applyTo);
            applyTo.FinishParsing();
        }

        private void Parse(XmlNode node, ApplyTo applyTo) {
            if (node.Name.Equals("FOLDER") || node.Name.Equals("ROOT")) {
                for (int i = 0; i < node.ChildNodes.Count; ++i) {
                    XmlNode innernode = node.ChildNodes[i];
                    this.Parse(innernode, applyTo);
                }
                return;
            }

            string checkedValue = null;
            if (node.Attributes != null && node.Attributes.GetNamedItem("strChecked") != null) {
                checkedValue = node.Attributes.GetNamedItem("strChecked").Value;
            }
            // Only the exact text False (bool.FalseString) disables a node; a missing strChecked
            // or any other value, such as false in lower case, leaves it enabled.
            bool isChecked = true;
            if (checkedValue != null) {
                if (bool.FalseString.Equals(checkedValue)) {
                    isChecked = false;
                }
            }

            if (isChecked) {
                string paramId = null;
                if (node.Attributes != null && node.Attributes.GetNamedItem("strId") != null) {
                    paramId = node.Attributes.GetNamedItem("strId").Value;
                }
                // Nodes without a non-empty strId are skipped silently, including text and comment
                // nodes whose Attributes are null.
                if (paramId != null && paramId.Length > 0) {
                    string paramValueStr = null;
                    if (node.Attributes.GetNamedItem("strValue") != null) {
                        paramValueStr = node.Attributes.GetNamedItem("strValue").Value;
                    }
                    string paramValueNum = null;
                    if (node.Attributes.GetNamedItem("strValueNum") != null) {
                        paramValueNum = node.Attributes.GetNamedItem("strValueNum").Value;
                    }
                    bool typeIsString = false;
                    if (node.Attributes.GetNamedItem("strParType") != null) {
                        typeIsString = node.Attributes.GetNamedItem("strParType").Value.Equals("STRING");
                    }
                    // The value that matches the type must be present: a STRING parameter needs
                    // strValue, any other needs strValueNum. For example strId="5" strValueNum="1"
                    // with no strParType gives SetParameter("5", null, "1", false).
                    if ((typeIsString && paramValueStr == null) || (!typeIsString && paramValueNum == null)) {
                        throw new System.Exception("Assertion: value cannot be null");
                    }
                    applyTo.SetParameter(paramId, paramValueStr, paramValueNum, typeIsString);
                }
            }
        }


    }
}
