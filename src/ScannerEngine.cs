/*
 * Base component for scanner engines. At run time it lazily creates the subclass's device object
 * and a setup object, subscribes to device notifications and turns them into four events. Setters
 * and getters such as ScannerEnabled and ScanTimeout, and the trigger methods, call init first;
 * when myDesignMode is true (any platform other than Windows CE) init does nothing and these
 * properties read and write plain fields instead of the device. Configuration links the two modes:
 * in design mode a default string comes from a type loaded by reflection from an embedded
 * assembly, and at run time a string that is set is parsed by CfgParser and applied through
 * MyApply. At run time the finalizer writes back the soft-trigger and always-enabled values saved
 * during init.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using velrara.pdc;
using System.IO;
using System.Reflection;


namespace velrara.datacapture
{
    public abstract class ScannerEngine : Component
        {
            /// <summary>
            /// All four events use this signature; the sender is the engine, from which handlers
            /// read the barcode properties.
            /// </summary>
            public delegate void LaserEventHandler(ScannerEngine sender);

            public event LaserEventHandler GoodReadEvent;
            public event LaserEventHandler EngineStartedEvent;
            public event LaserEventHandler EngineStoppedEvent;
            public event LaserEventHandler EngineTimeoutEvent;

            public enum LaserEventType {LaserStarted, LaserStopped, LaserTimeout, LaserGoodRead};

            /// <summary>
            /// Created by init at run time; both stay null in design mode.
            /// </summary>
            protected DLScannerSetup scannerSetup=null;
            protected DLScanner scanner=null;

            protected DLScannerListener listener;
            /// <summary>
            /// Design-time timeout, kept only when a set value is within 500 to 5000.
            /// </summary>
            private uint scanTimeout = 2500; // 500..5000
            private bool scannerEnabled = false;

            private bool applyDesignTimeCfg = false;
            private string configuration = null;

            /// <summary>
            /// Device values read in init before anything is changed, and written back by the
            /// finalizer.
            /// </summary>
            private uint save_initial_sw_trig_PARAM = 0;
            private uint save_initial_scanner_always_on_PARAM = 0;

            public const string version="2.0.0.0";
            private const string month=" Dec 2008";

            /// <summary>
            /// Creates the device object immediately on the device, so later init calls find
            /// scanner set and do nothing.
            /// </summary>
            public ScannerEngine() 
            {

                if (myDesignMode == true) {
                    return;
                }
                init();
            }

            /// <summary>
            /// In design mode nothing was created, so there is nothing to restore.
            /// </summary>
            ~ScannerEngine()
            {
                if (myDesignMode == true) {
                    return;
                }
            
                //riattivo lo stato dello scanner across PowerON.
                scannerSetup.setParameter(SCAN_Parameters.SCAN_PARAM_SCAN_ALWAYS_ENABLED,save_initial_scanner_always_on_PARAM);
                scannerSetup.setParameter(SCAN_Parameters.SCAN_PARAM_SOFT_TRIGGER,save_initial_sw_trig_PARAM);
            }
            

            public string About {
                get {
                    return this.GetType().Name + " - " + version + " - " + month;
                }
            }

            /// <summary>
            /// At run time the getter reports the device's state rather than the scannerEnabled
            /// field.
            /// </summary>
            public bool ScannerEnabled {
                get {
                    init();
                    if (myDesignMode == true) {
                        return scannerEnabled;
                    }

                    return scanner.isScanEnabled();
                }
                set {
                    scannerEnabled = value;
                    init();
                    if (myDesignMode == false) { 
                        if (value == true) {
                            scanner.scanEnable();
                        }else {
                            scanner.scanDisable();
                        }            
                    }
                }
            }

            /// <summary>
            /// Software trigger press and release; init makes sure the device object exists first.
            /// </summary>
            public void PressTrigger() {
                init();                                        
                scanner.pressSoftTrigger();
            }

            public void ReleaseTrigger() {
                init();                        
                scanner.releaseSoftTrigger();
            }

            /// <summary>
            /// Init and DeInit pass straight to the device object.
            /// </summary>
            public bool Init()
            {
                return scanner.init();
            }

            public void DeInit()
            {
                scanner.deinit();
            }

            public int ScanTimeout {
                get {
                    init();
                    if (myDesignMode == true) {
                        return (int)scanTimeout;
                    }

                    return (int)scannerSetup.getParameter(SCAN_Parameters.SCAN_PARAM_TIMEOUT);
                }
                set {
                    init();

                    // Out-of-range values are ignored and the previously stored timeout is sent
                    // again; for example, setting 100 after 2500 keeps and writes 2500.
                    if (value >= 500 && value <= 5000) {
                        scanTimeout = (uint)value;
                    }

                    if (myDesignMode == false) {
                        scannerSetup.setParameter(SCAN_Parameters.SCAN_PARAM_TIMEOUT,scanTimeout);
                    }
                }
            }


            /// <summary>
            /// Gates the run-time Configuration setter: when false, a configuration string set at
            /// run time is neither applied nor stored.
            /// </summary>
            public bool ApplyDesignTimeConfiguration {
                get {
                    return applyDesignTimeCfg;
                }
                set {
                    applyDesignTimeCfg = value;
                }
            }

            public string Configuration {
                get {
                    // Filled once: in design mode from the default that the external configuration
                    // type produces for getScannerType, and at run time as an empty string.
                    if (configuration == null) {
                        if (myDesignMode == true) {
                            configuration = ScannerEngine.initConfiguration(getScannerType());
                        }else {
                            configuration = "";
                        }
                    }
                    return configuration;
                }

                set {
                    init();
                    if (myDesignMode == true) {                        
                        configuration = value;
                        return;
                    }

                    // vedi elenco completo parametri scanner su SdkControlLaser_V2.pdf
                    if (applyDesignTimeCfg == true) {
                        MyApply apply = new MyApply(scannerSetup); 
                        CfgParser parser = new CfgParser();
                        parser.Parse(value, apply);
                        configuration = value;                        
                    }
                }
            }

            
            /// <summary>
            /// These pass through to the device object without init; the constructor has already
            /// created it at run time.
            /// </summary>
            public string BarcodeDataAsText {
                get {
                    return scanner.BarcodeDataAsText;
                }
            }

            public byte[] BarcodeDataAsByteArray {
                get {
                    return scanner.BarcodeDataAsByteArray;
                }
            }

            public BARCODE_Identifier BarcodeTypeAsIdentifier {
                get {
                    return scanner.BarcodeTypeAsIdentifier;
                }
            }

            public string BarcodeTypeAsAIMIdentifier {
                get {
                    return scanner.BarcodeTypeAsAIMIdentifier;
                }
            }

            public string BarcodeTypeAsText {
                get {
                    return scanner.BarcodeTypeAsText;
                }
            }

            protected abstract void initScannerObject();

            protected abstract int[] getHiddenItems();

            protected abstract string getScannerType();

            /// <summary>
            /// Lazily creates the device object, setup object and listener, guarded by scanner
            /// being null; the listener routes device notifications to scanner_notify.
            /// </summary>
            protected void init()
            {
                if (myDesignMode == true) {
                    return;
                }
                if (scanner == null)
                {
                    initScannerObject();

                    scannerSetup = new DLScannerSetup();
                    this.listener = new DLScannerListener(this.scanner_notify);                    
                    scanner.Listeners += listener;

                    // Saved before any property changes them, so the finalizer can put the device
                    // back as it was.
                    save_initial_sw_trig_PARAM = scannerSetup.getParameter(SCAN_Parameters.SCAN_PARAM_SOFT_TRIGGER);
                    save_initial_scanner_always_on_PARAM = scannerSetup.getParameter(SCAN_Parameters.SCAN_PARAM_SCAN_ALWAYS_ENABLED);
                }
            }


            /// <summary>
            /// True on any platform whose name does not contain WINCE; for example Win32NT on a
            /// desktop designer gives true, while WinCE on the device gives false.
            /// </summary>
            protected bool myDesignMode {
                get 
                {
                    string  osplatform = Environment.OSVersion.Platform.ToString().ToUpper();
                    if (osplatform.IndexOf("WINCE") !=-1) {
                        return false;
                    }
                    return true;
                }
            }

            /// <summary>
            /// Static state shared by all engines: how to find the configuration assembly, plus the
            /// assembly and type cached after loading it. With the flag false, the assembly comes
            /// from an embedded resource rather than from the file path.
            /// </summary>
            private static bool ASSEMBLY_LOAD_FROM_FILE = false;
            private static string ASSEMBLY_FILE_LOCATION = "_C:\\workdir\\MobilityKit\\Commons\\ScanConfig\\bin\\Release\\ScanConfig.dll"; 
            private static Assembly loadedAssembly = null;
            private static System.Type ObjType = null;

            /// <summary>
            /// Loads once and caches the result; if the type is missing, the assembly reference is
            /// cleared so that a later call tries again. Callers check ObjType rather than the
            /// return value.
            /// </summary>
            private static bool loadAssemblyAndType()
            {
                if (loadedAssembly == null && ObjType == null) { 
                    if (ASSEMBLY_LOAD_FROM_FILE) {
                        loadedAssembly = Assembly.LoadFrom(ASSEMBLY_FILE_LOCATION);
                    }else {
                        // The whole embedded resource is read into a byte array and loaded from
                        // memory.
                        Stream st = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                            "velrara.datacapture.ScanConfig.dll"); 
                        int len = (int)st.Length;
                        byte[] b = new byte[len];
                        st.Read(b, 0, len);
                        st.Close();
                                    
                        // Assembly.Load(byte[]) is looked up and invoked through reflection as a
                        // static call, hence the null target.
                        MethodInfo minfo = typeof(Assembly).GetMethod("Load",
                                    new System.Type[1] {typeof(byte[])});
                        loadedAssembly = (Assembly)minfo.Invoke(null, new object[] {b});
                    }
                    
                    if (loadedAssembly != null) {
                        ObjType = loadedAssembly.GetType("Mobile.ScanConfig");
                        if (ObjType != null) {
                            return true;
                        }else {
                            loadedAssembly = null;
                            return false;
                        }
                    }else {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Creates an instance of the loaded type, initialises it for the given scanner type
            /// and returns its configuration string; without the type the default is empty.
            /// </summary>
            private static string initConfiguration(string SCANNER_TYPE)
            {
                loadAssemblyAndType();
                if (ObjType != null) { 
                    object Obj = Activator.CreateInstance(ObjType);
                    ObjType.GetMethod("init").Invoke(Obj, new object[] {SCANNER_TYPE, null});
                    return (string) ObjType.GetMethod("GetConfigString").Invoke(Obj, null);
                }else {
                    return "";
                }
            }

            /// <summary>
            /// Seeds a new instance with initCfg, shows its configuration editor and returns the
            /// string it holds afterwards; null when the type cannot be loaded.
            /// </summary>
            private static string showPropertyEditor(string initCfg, string SCANNER_TYPE)
            {
                object obj;

                loadAssemblyAndType();
                if (ObjType != null) { 
                    obj = Activator.CreateInstance(ObjType);
                    ObjType.GetMethod("init").Invoke(obj, new object[] {SCANNER_TYPE, null});
                    ObjType.GetMethod("SetConfigString").Invoke(obj, new object[] {initCfg});
                }else {
                    return null;
                }

                ObjType.GetMethod("ShowConfig").Invoke(obj, null);
                string newcfg = (string)ObjType.GetMethod("GetConfigString").Invoke(obj, null);

                return newcfg;
                    
            }                

            /// <summary>
            /// Passes backLevel to the loaded type's UtilityGetCallingMethod and returns its
            /// string; null when the type cannot be loaded.
            /// </summary>
            private static string getCallingMethod(int backLevel)
            {
                string rtrn = "";
                loadAssemblyAndType();
                if (ObjType != null) { 
                    object obj = Activator.CreateInstance(ObjType);
                    rtrn = (string) ObjType.GetMethod("UtilityGetCallingMethod").Invoke(obj, new object[] {backLevel});
                }else {
                    return null;
                }

                return rtrn;
                    
            }                

            /// <summary>
            /// Translates device notifications into the four events; events with no subscribers and
            /// any other notification are ignored.
            /// </summary>
            public void scanner_notify(DLScannerEvent scannerEvent, DLScanner sender)
            {
                switch (scannerEvent) {
                    case DLScannerEvent.DLSCANNER_EVENT_GOOD_READ:
                        if (GoodReadEvent != null) {
                            GoodReadEvent(this);
                        }
                        break ;
                    case DLScannerEvent.DLSCANNER_EVENT_START:
                        if (EngineStartedEvent != null) {
                            EngineStartedEvent(this);
                        }
                        break ;
                    case DLScannerEvent.DLSCANNER_EVENT_TIMEOUT:
                        if (EngineTimeoutEvent != null) {
                            EngineTimeoutEvent(this);
                        }
                        break ;
                    case DLScannerEvent.DLSCANNER_EVENT_STOP:
                        if (EngineStoppedEvent != null) {
                            EngineStoppedEvent(this);
                        }
                        break ;
                    default:
                        break ;
                    }
            }
        }
}
