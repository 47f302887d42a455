/*
 * Defines the Bluetooth LE manager contract: scanning filtered by a service UUID, connecting and
 * disconnecting, and reading or writing device parameters. Parameter reads and writes are async,
 * take a cancellation token and return string values keyed by DeviceParameter.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Models.Bluetooth;

namespace TechnicianTool.Core.Bluetooth.Interfaces
{
    public interface IBluetoothLEManager
    {
        void StartScan(string serviceUuid);
        void StopScan();
        Task<bool> Connect();
        Task<bool> Disconnect();
        Task<Dictionary<DeviceParameter, string>> GetParameters(List<DeviceParameter> parametersToFetch,
                                                                CancellationToken cancelToken);
        /// <summary>
        /// Saving returns the same kind of parameter-to-string dictionary as fetching.
        /// </summary>
        Task<Dictionary<DeviceParameter, string>> SaveParameters(List<Parameter> parametersToSave,
                                                                CancellationToken cancelToken);
        Task Dispose();
    }
}
