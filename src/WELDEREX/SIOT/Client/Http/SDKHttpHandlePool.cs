/*
 * Keeps a queue of native HTTP handles so requests can reuse them. RequireHandle takes a queued
 * handle, or creates one when the queue is empty, and wraps it in an SDKHttpHandle whose Dispose
 * gives it back through Return. The finalizer deletes whatever handles are still queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WELDEREX.SIOT.Client.Http
{
    /// <summary>
    /// http连接池
    /// </summary>
    public class SDKHttpHandlePool
    {


        Queue<IntPtr> _freeQueue;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="count"></param>
        public SDKHttpHandlePool(int count)
        {

            _freeQueue = new Queue<IntPtr>();
            //初始化连接池子
            this.Extend(count);

        }

        void Extend(int count)
        {

            for (int i = 0; i < count; i++)
            {
                // Handles are created with the default long-link argument of true.
                _freeQueue.Enqueue(SDKHttpHelper.WELDEREX_HTTP_CLIENT_SDK_CreateHandle());
            }
        }

        /// <summary>
        /// 放回连接
        /// </summary>
        /// <param name="handle"></param>
        public void Return(SDKHttpHandle handle)
        {
            lock (this)
            {
                _freeQueue.Enqueue(handle.Handle);
            }
        }

        /// <summary>
        /// 请求一个handle
        /// </summary>
        /// <returns></returns>
        public SDKHttpHandle RequireHandle()
        {
            lock (this)
            {
                // An empty queue never blocks the caller; a new handle is created instead. Since
                // Return queues every handle given back, the pool can grow past its initial count.
                if (_freeQueue.Count > 0)
                {
                    return new SDKHttpHandle(this) { Handle = _freeQueue.Dequeue() };
                }
                else
                {
                    return new SDKHttpHandle(this) { Handle = SDKHttpHelper.WELDEREX_HTTP_CLIENT_SDK_CreateHandle() };
                }
            }
        }

        /// <summary>
        /// 析构，释放占用handle
        /// </summary>
        ~SDKHttpHandlePool()
        {
            // Only handles sitting in the queue are deleted; any still held by an SDKHttpHandle at
            // that point are not.
            if (_freeQueue.Count > 0)
            {
                //销毁前清除连接池的连接
                foreach (var conn in _freeQueue)
                {
                    SDKHttpHelper.WELDEREX_HTTP_CLIENT_SDK_DeleteHandle(conn);
                }
            }
        }
    }


}
