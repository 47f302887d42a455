/*
 * Tracks authentication as header values kept in the server detail's Headers dictionary:
 * SetAuthenticated merges non-blank values in, IsAuthenticated reports whether one key holds a
 * non-empty value, and SetUnAuthenticated clears every header.
 */
using System.Collections.Generic;
using System.Net.Http;
using TechnicianTool.Mobile.Api.Shared.Core;

namespace TechnicianTool.Mobile.Api.Client.Repos
{
    public class RepoBase : HttpApiClientBase, IRepoBase
    {
        protected readonly ServerDetail _serverDetail;

        public RepoBase(ServerDetail serverDetail, HttpClient httpClient)
            : base(httpClient)
        {
            _serverDetail = serverDetail;
        } 
	
        public bool IsAuthenticated( string key )
        {
            string value;

            // A key that is absent, or present with a null or empty value, counts as not
            // authenticated.
            if( _serverDetail.Headers.TryGetValue( key, out value ) )
            {
                if( !string.IsNullOrEmpty( value ) )
                {
                    return true;
                }
            }

            return false;
        }

        internal void SetAuthenticated( Dictionary<string, string> serverHeader )
        {
            foreach( var item in serverHeader )
            {
                // Blank or whitespace values are skipped, so they never replace a value already
                // stored; a null dictionary throws in the foreach.
                if( !string.IsNullOrWhiteSpace( item.Value ) )
                {
                    if( !_serverDetail.Headers.ContainsKey( item.Key ) )
                    {
                        _serverDetail.Headers.Add( item.Key, item.Value );
                    }
                    else
                    {
                        _serverDetail.Headers[item.Key] = item.Value;
                    }
                }
            }
        }

        public void SetUnAuthenticated()
        {
            _serverDetail.Headers.Clear();
        }
    }
}
