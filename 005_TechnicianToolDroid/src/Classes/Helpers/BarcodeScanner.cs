/*
 * Runs a ZXing camera scan and returns the scanned text. It returns an empty string when the scan
 * gives no result, or "Error" when scanning throws.
 */
using Android.App;
using System;
using System.Threading.Tasks;
using TechnicianTool.Core.Interfaces;
using ZXing.Mobile;

namespace TechnicianTool.Droid.Classes.Helpers
{
    public class BarcodeScanner : IBarcodeScanner
    {
        public async Task<string> ScanAsync()
        {
            // The scanner needs the application context before one is created.
            MobileBarcodeScanner.Initialize((Application)Application.Context);
            var scanner = new MobileBarcodeScanner();
            global::ZXing.Result result;
            try
            {
                result = await scanner.Scan();
            }
            catch (Exception)
            {
                return "Error";
            }

            return result?.Text ?? "";
        }
    }
}
