/*
 * Callback interface that CfgParser drives while walking a configuration XML.
 */
namespace velrara.datacapture {
    internal interface ApplyTo {
        void StartParsing();

        void SetParameter(string id, string strValue, string valueNum, bool typeIsString);

        void FinishParsing();
    }
}
