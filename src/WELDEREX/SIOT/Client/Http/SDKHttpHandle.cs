using System;

namespace WELDEREX.SIOT.Client.Http
{
    /// <summary>
    /// Http长连接对象对象
    /// </summary>
    public class SDKHttpHandle : IDisposable
    {

        /// <summary>
        /// The pool that created this wrapper; Dispose hands the native handle back to it rather
        /// than deleting it.
        /// </summary>
        SDKHttpHandlePool pool;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_pool"></param>
        public SDKHttpHandle(SDKHttpHandlePool _pool)
        {

            pool = _pool;
        }

        /// <summary>
        /// httphandle
        /// </summary>
        public IntPtr Handle { get; set; }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Disposing twice enqueues the same native handle twice, so two later callers could
            // share one handle.
            pool.Return(this); //回收对象到池子里，缓存结束，放置占用内存
        }
    }
}
