/*
 * Sends a POST through the native HTTP SDK via SDKHttpHelper.Post and retries whenever the
 * returned error code is non-zero. Each attempt targets the configured address plus the given path
 * and carries a trace id made of a fixed prefix and a fresh GUID. Trace level logs the request and
 * response bodies, while info level leaves them out. When attempts run out it does not throw: it
 * returns the last response text, or an empty string if none arrived.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using WELDEREX.SIOT.Client;

namespace WELDEREX.SIOT.Client.Http.RequestProvider
{
    /// <summary>
    /// c++ http Post调度器
    /// </summary>
    public class CppHttpRequestProvider : IHttpRequestProvider
    {
        /// <summary>
        /// Both are required, and the constructor throws ArgumentNullException when either is null.
        /// </summary>
        ISiotClientLogger _logger;
        HttpSiotClientOptions _option;

        //最大重连次数
        private int _maxReconnectCount = 2;
        //重连等待时间
        private int _reconnectTimeout = 1000;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="option">Session配置信息</param>
        /// <param name="logger">SIOT库内部日志器</param>
        /// <param name="maxReconnectCount">连接异常后重试最大次数</param>
        /// <param name="reconnectTimeout">每次重连等待时间</param>
        public CppHttpRequestProvider(HttpSiotClientOptions option,
             ISiotClientLogger logger, int maxReconnectCount = 2, int reconnectTimeout = 1000)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _option = option ?? throw new ArgumentNullException(nameof(option));
            // A count below zero becomes zero, so there is always at least one attempt. A wait
            // under 100 ms is raised to 100 ms.
            _maxReconnectCount = Math.Max(0, maxReconnectCount);
            _reconnectTimeout = Math.Max(100, reconnectTimeout);
        }

        /// <summary>
        /// 提交数据
        /// </summary>
        /// <param name="uri">URL地址</param>
        /// <param name="content">提交数据的内容</param>
        /// <param name="traceId">服务端用于标识追踪请求过程的唯一标识，不指定则由其内部生成</param>
        /// <returns>返回一个表示内部请求的任务，包含了string.</returns>
        public async Task<string> PostAsync(string uri, string content, Guid? traceId = null)
            => await this.PostAsync(uri, content, traceId?.ToString());


        /// <summary>
        /// 提交数据
        /// </summary>
        /// <param name="uri">URL地址</param>
        /// <param name="content">提交数据的内容</param>
        /// <param name="traceId">服务端用于标识追踪请求过程的唯一标识，不指定则由其内部生成</param>
        /// <returns>返回一个表示内部请求的任务，包含了string.</returns>
        public async Task<string> PostAsync(string uri, string content, string traceId)
        {

            string res = null;
            // -99 is non-zero, so the loop is entered. Each attempt replaces it with the native
            // result.
            int errorCode = -99;
            int reconnectCount = 0;

            DateTime start = DateTime.Now;


            // The count is tested before it is incremented. With the default of 2 the loop runs
            // for counts 0, 1 and 2, which is three attempts at most, and it stops early once
            // errorCode is 0.
            while (reconnectCount <= _maxReconnectCount && errorCode != 0)
            {

                reconnectCount++;

                // A missing trace id is generated once and kept, so every retry of one call shares
                // the same prefix.
                if (traceId == null)
                    traceId = Guid.NewGuid().ToString();

                string traceIdStr = $"{traceId}_{Guid.NewGuid()}";

                try
                {
                    // This is the configured timeout in whole seconds, truncated, with a floor of
                    // one. The default five minutes gives 300, while 500 ms would give 0 and is
                    // raised to 1.
                    var timeOut = Math.Max(1u, (uint)_option.Timeout.TotalSeconds);

                    if (_logger.IsEnableTrace)
                        _logger.LogTrace($"POST -> {uri}    timeOut: {timeOut}{Environment.NewLine}traceId: {traceIdStr}{Environment.NewLine}request content: {content}");
                    else if (_logger.IsEnableInfo)
                        _logger.LogInfo($"POST -> {uri}    timeOut: {timeOut}{Environment.NewLine}traceId: {traceIdStr}");

                    // The path is appended to Address with no separator handling, so uri is
                    // expected to begin with the slash that Address lacks.
                    res = SDKHttpHelper.Post(_option.Address + uri, traceIdStr, out errorCode, content, timeOut);

                    if (_logger.IsEnableTrace)
                        _logger.LogTrace($"POST -> {uri}    start time: {start.ToString("yyyy-MM-dd HH:mm:ss fff")}    total: { (DateTime.Now - start).TotalMilliseconds}{Environment.NewLine}errorCode: {errorCode}{Environment.NewLine}traceId: {traceIdStr}{Environment.NewLine}response content: {res}");
                    else if (_logger.IsEnableInfo)
                        _logger.LogInfo($"POST -> {uri}    start time: {start.ToString("yyyy-MM-dd HH:mm:ss fff")}    total: { (DateTime.Now - start).TotalMilliseconds}{Environment.NewLine}errorCode: {errorCode}{Environment.NewLine}traceId: {traceIdStr}");

                }
                finally
                {
                    // This runs even when the native call throws; errorCode is then non-zero, so
                    // the wait happens before the exception propagates. After the last failed
                    // attempt it still waits before the loop ends.
                    if (errorCode != 0)
                    {
                        if (_logger.IsEnableError)
                            _logger.LogError($"POST -> {uri}    traceId: {traceIdStr}\n" +
                                $"errorCode: {errorCode}, retry after {_reconnectTimeout}ms ");

                        Thread.Sleep(_reconnectTimeout);
                    }
                }
            }

            // Post returns null on failure, so a call whose attempts all failed yields an empty
            // string.
            return res ?? "";
        }


    }
}
