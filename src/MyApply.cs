/*
 * ApplyTo implementation that writes each parsed configuration parameter to a DLScannerSetup; the
 * start and finish callbacks do nothing.
 */
using System;
using velrara.pdc;

namespace velrara.datacapture {
    class MyApply : ApplyTo {
        private DLScannerSetup _scannerSetup;

        public MyApply(DLScannerSetup scannersetup) {
            _scannerSetup = scannersetup;
        }

        public void StartParsing() { 
        }

        public void FinishParsing() {
        }

        /// <summary>
        /// Id and numeric value are parsed as uint, so text such as "-1" or "abc" throws. Every
        /// exception is caught and written to the console together with the parameter that failed,
        /// so the parser goes on to the next parameter.
        /// </summary>
        public void SetParameter(string id, string strValue, string valueNum, bool typeIsString) {
            string msg = "";
            try {
                if (typeIsString) { 
                    msg = "SetParameterStr id[" + id + "] value[" + strValue + "]";
                    _scannerSetup.setParameterString(uint.Parse(id), strValue);
                } else { 
                    msg = "SetParameter: id[" + id + "] valuenum[" + valueNum + "]";
                    _scannerSetup.setParameter(uint.Parse(id), uint.Parse(valueNum));
                }                        
            } catch(DLScannerSetupException ex) { 
                Console.WriteLine("eccezione DLScannerSetupException eseguendo la setParameter " + msg + " :" + ex.Message);
            } catch(Exception ex) { 
                Console.WriteLine("eccezione generica eseguendo la setParameter " + msg + " :" + ex.Message);
            }
        }
    }
}
