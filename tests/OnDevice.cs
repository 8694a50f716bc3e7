using System;
using System.Collections.Generic;
using velrara.pdc;
using Xunit;

// Tests switch the whole process to the device: none run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace velrara.datacapture.tests
{
    /// <summary>
    /// Runs the process as the device until disposed; show forms, with some text in a text box,
    /// before creating it, so that Mono's Windows Forms keeps its X11 driver and text renderer.
    /// </summary>
    sealed class OnDevice : IDisposable
    {
        public OnDevice()
        {
            Terminal.RunAsDevice(true);
        }

        public void Dispose()
        {
            Terminal.PutInFrontOfReader(null, BARCODE_Identifier.EAN13);
            Terminal.RunAsDevice(false);
        }

        /// <summary>The engine's events, in the order they come.</summary>
        public static List<string> Record(ScannerEngine engine)
        {
            List<string> events = new List<string>();
            engine.EngineStartedEvent += sender => events.Add("started");
            engine.GoodReadEvent += sender => events.Add("goodread:" + sender.BarcodeDataAsText);
            engine.EngineTimeoutEvent += sender => events.Add("timeout");
            engine.EngineStoppedEvent += sender => events.Add("stopped");
            return events;
        }

        public static void Scan(ScannerEngine engine, string data, BARCODE_Identifier type)
        {
            Terminal.PutInFrontOfReader(data, type);
            engine.PressTrigger();
            engine.ReleaseTrigger();
        }
    }
}
