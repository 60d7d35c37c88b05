/*
 * Routes native HTTP SDK calls to the 32-bit or 64-bit binding chosen from the process bitness,
 * and sends POSTs using handles borrowed from a shared pool. The static constructor initializes
 * the library and fills the pool before any member runs. Post copies the UTF-8 body into unmanaged
 * memory and calls PostExt2. It then copies and frees the returned buffer and returns text only
 * when the error code is 0.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace WELDEREX.SIOT.Client.Http
{
    /// <summary>
    /// http调用助手
    /// </summary>
    class SDKHttpHelper
    {
        /// <summary>
        /// Set once in the static constructor and read by every dispatcher below.
        /// </summary>
        static bool _is64Bit;

        /// <summary>
        /// A single pool shared by all callers for the life of the process, starting with five
        /// handles.
        /// </summary>
        static SDKHttpHandlePool SDKHttpHandlePool;

        /// <summary>
        /// 静态构造
        /// </summary>
        static SDKHttpHelper()
        {

            // Reflects the running process rather than the OS, so a 32-bit process on a 64-bit OS
            // loads the 32-bit library.
            _is64Bit = Environment.Is64BitProcess;

            //初始化库
            if (_is64Bit)
            {
                x64SDKHttpApi.WELDEREX_HTTP_CLIENT_SDK_Init(0);
            }
            else
            {
                x86SDKHttpApi.WELDEREX_HTTP_CLIENT_SDK_Init(0);
            }

            // The library is initialised above before the pool creates its handles through it.
            SDKHttpHandlePool = new SDKHttpHandlePool(5); //初始化HTTP请求句柄池
        }

        /// <summary>
        /// sdk create
        /// </summary>
        /// <param name="isLongLink"></param>
        /// <returns></returns>
        public static IntPtr WELDEREX_HTTP_CLIENT_SDK_CreateHandle(bool isLongLink = true)
        {
            if (_is64Bit)
            {
                return x64SDKHttpApi.WELDEREX_HTTP_CLIENT_SDK_CreateHandle(isLongLink);
            }
            else
            {
                return x86SDKHttpApi.WELDEREX_HTTP_CLIENT_SDK_CreateHandle(isLongLink);
            }
        }

        /// <summary>
        /// sdk del
        /// </summary>
        /// <param name="handle"></param>
        public static void WELDEREX_HTTP_CLIENT_SDK_DeleteHandle(IntPtr handle)
        {
            if (_is64Bit)
            {
                x64SDKHttpApi.WELDEREX_HTTP_CLIENT_SDK_DeleteHandle(handle);
            }
            else
            {
                x86SDKHttpApi.WELDEREX_HTTP_CLIENT_SDK_DeleteHandle(handle);
            }
        }

        /// <summary>
        /// Post 函数
        /// </summary>
        /// <param name="url">请求URL地址</param>
        /// <param name="traceId">traceId</param>
        /// <param name="errorCode">错误码（0表示无错误，非0表示错误）</param>
        /// <param name="content">发送内容</param>
        /// <param name="timeOut">超时时间</param>
        /// <returns>返回字符串</returns>
        public static string Post(string url, string traceId, out int errorCode, string content = null, uint timeOut = 60)
        {
            // Assigned first, so errorCode holds -99 if anything throws before the native call
            // returns.
            errorCode = -99;
            // Null content becomes an empty body: zero bytes plus the terminator.
            content = content ?? string.Empty;

            // Disposing the wrapper returns the handle to the pool, including when an exception
            // leaves the block.
            using (SDKHttpHandle SDKHttpHandle = SDKHttpHandlePool.RequireHandle()) //using 语自动将SDKHttpHandle释放放入池子
            {
                // 发送内容
                byte[] reqbuffer = Encoding.UTF8.GetBytes(content);

                // 申请内存
                IntPtr pDatasend = Marshal.AllocHGlobal(reqbuffer.Length + 1);

                // The body is copied into the unmanaged buffer byte by byte.
                for (int i = 0; i < reqbuffer.Length; i++)
                {
                    Marshal.WriteByte(pDatasend, i, reqbuffer[i]);
                }

                // The extra byte holds a zero terminator that the passed length excludes. For
                // example, "{}" gives 2 bytes, a 3-byte buffer and a length of 2.
                Marshal.WriteByte(pDatasend, reqbuffer.Length, 0);


                // Starts as zero, so the copy below is skipped if the native call leaves it
                // untouched.
                IntPtr responseBuffer = IntPtr.Zero;
                int responseLen = 0;
                errorCode = WELDEREX_HTTP_CLIENT_SDK_PostExt2(SDKHttpHandle.Handle, traceId, url,
                      pDatasend, reqbuffer.Length, ref responseBuffer, ref responseLen, timeOut);

                // 释放内存
                Marshal.FreeHGlobal(pDatasend);

                // 从内存获取数据
                byte[] resbuffer = new byte[responseLen];
                // The response is copied whatever errorCode is, unless the native call handed back no
                // buffer, and only decoded afterwards when errorCode is 0.
                if (responseBuffer != IntPtr.Zero)
                    Marshal.Copy(responseBuffer, resbuffer, 0, responseLen);

                // The returned buffer is released with FreeHGlobal, which does nothing for
                // IntPtr.Zero.
                Marshal.FreeHGlobal(responseBuffer);

                if (errorCode == 0)
                {
                    return Encoding.UTF8.GetString(resbuffer);
                }
            }

            // Reached for any non-zero errorCode. CppHttpRequestProvider retries on it and finally
            // turns the null into an empty string.
            return null;

        }




        /// <summary>
        /// Applies the same bitness switch as the two methods above to the one post entry point
        /// that Post uses.
        /// </summary>
        static int WELDEREX_HTTP_CLIENT_SDK_PostExt2(IntPtr handle, string traceId, string url, IntPtr request_buf, int request_msg_len, ref IntPtr response_buf, ref int response_msg_len, uint timeout = 60)
        {
            if (_is64Bit)
            {
                return x64SDKHttpApi.WELDEREX_HTTP_CLIENT_SDK_PostExt2(handle, traceId, url, request_buf, request_msg_len, ref response_buf, ref response_msg_len, timeout);
            }
            else
            {

                return x86SDKHttpApi.WELDEREX_HTTP_CLIENT_SDK_PostExt2(handle, traceId, url, request_buf, request_msg_len, ref response_buf, ref response_msg_len, timeout);
            }
        }




    }
}
