namespace TechnicianTool.Core.Converters
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// Json converter base.
    /// </summary>
    public static class JsonConverterBase<T>
    {
        /// <summary>
        /// Serialize the specified objectToConvert.
        /// </summary>
        /// <returns>The serialize.</returns>
        /// <param name="objectToConvert">Object to convert.</param>
        public static string Serialize(T objectToConvert)
        {
            var jsonString = string.Empty;

            try
            {
                // Return a JSON object.
                jsonString = JsonConvert.SerializeObject(objectToConvert);
            }
            catch (Exception exception)
            {
                // A null input never reaches this throw because Json.NET writes "null"; any error
                // here comes from a non-null object, so GetType is safe to call.
                throw new Exception(string.Format("Could not serialize object of type {0} into a json string", objectToConvert.GetType().Name), exception);
            }

            return jsonString;
        }

        /// <summary>
        /// Deserialize the specified jsonString.
        /// </summary>
        /// <returns>The deserialize.</returns>
        /// <param name="jsonString">Json string.</param>
        public static T Deserialize(string jsonString)
        {
            // On failure retObject is still default(T), so the message below always names the type
            // as "unknown".
            T retObject = default(T);

            try
            {
                // Return a native C#/.Net object.
                retObject = JsonConvert.DeserializeObject<T>(jsonString);
            }
            catch (Exception exception)
            {
                throw new Exception(string.Format("Could not deserialize string to object of type {0}", retObject != null ? retObject.GetType().Name : "unknown"), exception);
            }

            return retObject;
        }
    }
}
