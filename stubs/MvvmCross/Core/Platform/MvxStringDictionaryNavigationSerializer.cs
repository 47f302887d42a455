// Stand-in for MvvmCross 5's MvxStringDictionaryNavigationSerializer (MvvmCross.Core.Platform): a navigation request as text, e.g. to travel in an Android Intent.
using System;
using System.Collections.Generic;
using System.Text.Json;
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Core.Platform
{
    public class MvxStringDictionaryNavigationSerializer
    {
        private class SerializedRequest
        {
            public string ViewModelType { get; set; }

            public IDictionary<string, string> ParameterValues { get; set; }

            public IDictionary<string, string> PresentationValues { get; set; }
        }

        /// <summary>
        /// A request (its view model type by name), or a dictionary of text.
        /// </summary>
        public string SerializeObject(object toSerialise)
        {
            var request = toSerialise as MvxViewModelRequest;
            if (request != null)
            {
                return JsonSerializer.Serialize(new SerializedRequest
                {
                    ViewModelType = request.ViewModelType?.AssemblyQualifiedName,
                    ParameterValues = request.ParameterValues,
                    PresentationValues = request.PresentationValues
                });
            }

            return JsonSerializer.Serialize((IDictionary<string, string>)toSerialise);
        }

        public T DeserializeObject<T>(string inputText)
        {
            if (typeof(MvxViewModelRequest).IsAssignableFrom(typeof(T)))
            {
                var read = JsonSerializer.Deserialize<SerializedRequest>(inputText);
                object request = new MvxViewModelRequest
                {
                    ViewModelType = read.ViewModelType == null ? null : Type.GetType(read.ViewModelType, true),
                    ParameterValues = read.ParameterValues,
                    PresentationValues = read.PresentationValues
                };
                return (T)request;
            }

            return (T)(object)JsonSerializer.Deserialize<Dictionary<string, string>>(inputText);
        }
    }
}
