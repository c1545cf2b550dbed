/*
 * Prefixes each error with its source, as "source : message", and writes it at error level to the
 * log4net logger fetched by name at construction; one overload passes the exception itself to
 * log4net, the other appends a details string after one space.
 */
using System;
using log4net;

namespace Logger
{
    /// <summary>
    /// Writes errors through log4net under the logger name it is given.
    /// </summary>
    public class ExceptionLogger
    {
        private readonly ILog m_objLog;

        public ExceptionLogger(string p_strLoggerName)
        {
            m_objLog = LogManager.GetLogger(p_strLoggerName);
        }

        public void LogError(string p_strSource, string p_strMessage, Exception p_objException)
        {
            m_objLog.Error(p_strSource + " : " + p_strMessage, p_objException);
        }

        public void LogError(string p_strSource, string p_strMessage, string p_strDetails)
        {
            m_objLog.Error(p_strSource + " : " + p_strMessage + " " + p_strDetails);
        }
    }
}
