/*
 * WebClient subclass with two caller-managed values, an idle flag and a start tick. The class only
 * stores these values through its properties; setting and reading them is left to whatever code
 * schedules requests on the client. It also fills in credentials on FTP requests that have none.
 */
using System;
using System.Net;
using Localization;

namespace Updater
{
    public class WWebClient : WebClient
    {
        private bool _isFree;
        private int _tick;

        #region Property

        /// <summary>
        /// 是否空闲（没有请求正在处理）
        /// </summary>
        public bool IsFree
        {
        	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        	get { return _isFree; }
        	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        	set { _isFree = value; }
        }

        /// <summary>
        /// 开始请求的时间值
        /// </summary>
        public int Tick
        {
        	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        	get { return _tick; }
        	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        	set { _tick = value; }
        }

        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            // Only FTP requests change here. An FTP request that already carries credentials keeps
            // them, and other request types pass through as created by the base class.
            if (request is FtpWebRequest && request.Credentials == null)
            {
                // The user name and password both come from the string table, so every client
                // built this way uses the same pair.
                request.Credentials = new NetworkCredential(StringTable.GetString(11336), StringTable.GetString(11358));
            }
            return request;
        }

        #region Constructor

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WWebClient() : base()
        {
        }

        #endregion
    }
}
