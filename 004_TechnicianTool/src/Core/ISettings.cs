/*
 * Declares a key-value settings store. When omitted, defaultValue is default(T), for example 0 for
 * int or null for string.
 */
namespace TechnicianTool.Core
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));

        bool AddOrUpdateValue(string key, object value);
    }
}
