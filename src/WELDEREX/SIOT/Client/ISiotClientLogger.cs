using System;

namespace WELDEREX.SIOT.Client
{
    /// <summary>
    /// SIOT库内部日志器
    /// </summary>
    public interface ISiotClientLogger
    {
        /// <summary>
        /// 是否启用Trace级别
        /// </summary>
        bool IsEnableTrace { get; }

        /// <summary>
        /// 记录Trace日志
        /// </summary>
        void LogTrace(string message, params object[] args);

        /// <summary>
        /// 是否启用Info级别
        /// </summary>
        bool IsEnableInfo { get; }

        /// <summary>
        /// 记录Info日志
        /// </summary>
        void LogInfo(string message, params object[] args);

        /// <summary>
        /// 是否启用Warn级别
        /// </summary>
        bool IsEnableWarn { get; }

        /// <summary>
        /// 记录Warn日志
        /// </summary>
        void LogWarn(string message, params object[] args);

        /// <summary>
        /// 记录带异常的Warn日志
        /// </summary>
        void LogWarn(Exception exception, string message, params object[] args);

        /// <summary>
        /// 是否启用Error级别
        /// </summary>
        bool IsEnableError { get; }

        /// <summary>
        /// 记录Error日志
        /// </summary>
        void LogError(string message, params object[] args);

        /// <summary>
        /// 记录带异常的Error日志
        /// </summary>
        void LogError(Exception exception, string message, params object[] args);
    }
}
