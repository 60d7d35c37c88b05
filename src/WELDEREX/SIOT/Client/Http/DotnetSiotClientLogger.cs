/*
 * Adapts a Microsoft.Extensions.Logging ILogger to ISiotClientLogger, mapping Trace, Info, Warn
 * and Error onto the Trace, Information, Warning and Error levels. Each IsEnable property asks the
 * wrapped logger whether its level is on, so callers can skip building costly messages.
 */
using Microsoft.Extensions.Logging;

namespace WELDEREX.SIOT.Client.Http
{
    public class DotnetSiotClientLogger : ISiotClientLogger
    {
        private readonly ILogger _logger;

        public DotnetSiotClientLogger(ILogger logger)
        {
            _logger = logger;
        }

        public bool IsEnableTrace => _logger.IsEnabled(LogLevel.Trace);

        public void LogTrace(string message, params object[] args)
        {
            // The message is passed on as a structured template whose placeholders are filled from
            // args, not as preformatted text.
            _logger.LogTrace(message, args);
        }

        public bool IsEnableInfo => _logger.IsEnabled(LogLevel.Information);

        public void LogInfo(string message, params object[] args)
        {
            _logger.LogInformation(message, args);
        }

        public bool IsEnableWarn => _logger.IsEnabled(LogLevel.Warning);

        public void LogWarn(string message, params object[] args)
        {
            _logger.LogWarning(message, args);
        }

        public void LogWarn(Exception exception, string message, params object[] args)
        {
            // The exception is attached to the log entry rather than formatted into the message.
            _logger.LogWarning(exception, message, args);
        }

        public bool IsEnableError => _logger.IsEnabled(LogLevel.Error);

        public void LogError(string message, params object[] args)
        {
            _logger.LogError(message, args);
        }

        public void LogError(Exception exception, string message, params object[] args)
        {
            _logger.LogError(exception, message, args);
        }
    }
}
