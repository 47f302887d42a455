/*
 * Abstracts a barcode scan that completes asynchronously with the scanned text.
 */
using System.Threading.Tasks;

namespace TechnicianTool.Core.Interfaces
{
    public interface IBarcodeScanner
    {
        Task<string> ScanAsync();
    }
}
