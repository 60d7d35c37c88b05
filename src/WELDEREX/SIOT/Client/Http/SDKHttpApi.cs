/*
 * Declares P/Invoke entry points into the native HTTP client library, with one class per process
 * bitness because the 64-bit and 32-bit builds sit under different relative paths. SDKHttpHelper
 * picks the class at run time and calls Init, CreateHandle, DeleteHandle and PostExt2 through it.
 * The 32-bit class declares further post and get variants alongside. Every entry uses the cdecl
 * calling convention.
 */
using System;
using System.Runtime.InteropServices;

namespace WELDEREX.SIOT.Client.Http
{
    /// <summary>
    /// 64位调用dll
    /// </summary>
    class x64SDKHttpApi
    {
    
        /// <summary>
        /// The path is relative, so the library is resolved through the process's DLL search rules
        /// on the first call. SDKHttpHelper passes 0 as the type.
        /// </summary>
        [DllImport(@"welderex_http_client_sdk_64bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WELDEREX_HTTP_CLIENT_SDK_Init(int type);

     

        /// <summary>
        /// Returns an opaque handle that SDKHttpHandlePool stores and later hands to DeleteHandle.
        /// </summary>
        [DllImport(@"welderex_http_client_sdk_64bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr WELDEREX_HTTP_CLIENT_SDK_CreateHandle(bool isLongLink = true);

        [DllImport(@"welderex_http_client_sdk_64bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WELDEREX_HTTP_CLIENT_SDK_DeleteHandle(IntPtr handle);



        /// <summary>
        /// The request is an unmanaged buffer plus its length, and the response pointer and length
        /// come back by ref. SDKHttpHelper copies from that pointer and then frees it with
        /// Marshal.FreeHGlobal. The int result is the error code, which the helper treats as
        /// success only when it is 0.
        /// </summary>
        [DllImport(@"welderex_http_client_sdk_64bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WELDEREX_HTTP_CLIENT_SDK_PostExt2(IntPtr handle, string traceId, string url, IntPtr request_buf, int request_msg_len, ref IntPtr response_buf, ref int response_msg_len, uint timeout = 60);



       
    }

    /// <summary>
    /// 32位调用dll
    /// </summary>
    class x86SDKHttpApi
    {


        /// <summary>
        /// Mirrors the 64-bit declarations but loads the 32-bit build of the library.
        /// </summary>
        [DllImport(@"welderex_http_client_sdk_32bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WELDEREX_HTTP_CLIENT_SDK_Init(int type);



        [DllImport(@"welderex_http_client_sdk_32bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr WELDEREX_HTTP_CLIENT_SDK_CreateHandle(bool isLongLink = true);

        [DllImport(@"welderex_http_client_sdk_32bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WELDEREX_HTTP_CLIENT_SDK_DeleteHandle(IntPtr handle);

        /// <summary>
        /// Post, Get, PostExt and GetExt take a managed byte array with its capacity in
        /// response_buf_len and report the reply length through response_msg_len.
        /// </summary>
        [DllImport(@"welderex_http_client_sdk_32bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WELDEREX_HTTP_CLIENT_SDK_Post(IntPtr handle, string url, IntPtr request_buf, int request_msg_len, byte[] response_buf, int response_buf_len, ref int response_msg_len, uint timeout = 60);



        [DllImport(@"welderex_http_client_sdk_32bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WELDEREX_HTTP_CLIENT_SDK_Get(IntPtr handle, string url, byte[] response_buf, int response_buf_len, ref int response_msg_len, uint timeout = 60);

        /// <summary>
        /// The Ext variants add a traceId string ahead of the URL.
        /// </summary>
        [DllImport(@"welderex_http_client_sdk_32bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WELDEREX_HTTP_CLIENT_SDK_PostExt(IntPtr handle, string traceId, string url, IntPtr request_buf, int request_msg_len, byte[] response_buf, int response_buf_len, ref int response_msg_len, uint timeout = 60);

        [DllImport(@"welderex_http_client_sdk_32bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WELDEREX_HTTP_CLIENT_SDK_GetExt(IntPtr handle, string traceId, string url, byte[] response_buf, int response_buf_len, ref int response_msg_len, uint timeout = 60);

        /// <summary>
        /// The 32-bit counterpart of the call that SDKHttpHelper.Post makes.
        /// </summary>
        [DllImport(@"welderex_http_client_sdk_32bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WELDEREX_HTTP_CLIENT_SDK_PostExt2(IntPtr handle, string traceId, string url, IntPtr request_buf, int request_msg_len, ref IntPtr response_buf, ref int response_msg_len, uint timeout = 60);

        /// <summary>
        /// GetExt2 passes its response pointer by value, whereas PostExt2 passes it by ref.
        /// </summary>
        [DllImport(@"welderex_http_client_sdk_32bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WELDEREX_HTTP_CLIENT_SDK_GetExt2(IntPtr handle, string traceId, string url, IntPtr response_buf, ref int response_msg_len, uint timeout = 60);

        /// <summary>
        /// PostExt3 and GetExt3 take no trace id and pass the response pointer by value.
        /// </summary>
        [DllImport(@"welderex_http_client_sdk_32bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WELDEREX_HTTP_CLIENT_SDK_PostExt3(IntPtr handle, string url, IntPtr request_buf, int request_msg_len, IntPtr response_buf, ref int response_msg_len, uint timeout = 60);

        [DllImport(@"welderex_http_client_sdk_32bit\lib\welderex_http_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WELDEREX_HTTP_CLIENT_SDK_GetExt3(IntPtr handle, string url, IntPtr response_buf, ref int response_msg_len, uint timeout = 60);



    }
}
