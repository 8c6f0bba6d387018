/*
 * Appends timestamped trace and error lines to HeadSet.log in the current directory while
 * DoWriteLog is on. Each call opens the file, appends one line and closes it under a shared lock,
 * and a write that throws switches logging off.
 */
namespace HeadSets
{
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// 処理ログを出力します。
    /// </summary>
    public static class Logging
    {
        #region static member

        /// <summary>
        /// ログ出力
        /// </summary>
        public static bool DoWriteLog { get; set; } = false;

        /// <summary>
        /// ログファイル名
        /// </summary>
        private const string FileName = @"HeadSet.log";

        /// <summary>
        /// トレースログフォーマット
        /// 英語文化でなりたつフォーマットを指定する。
        /// </summary>
        private const string TraceLogFormat = @"[{0:yyyy/MM/dd HH:mm:ss.fff}] {1}: {2}";

        /// <summary>
        /// エラーログフォーマット
        /// 英語文化でなりたつフォーマットを指定する。
        /// </summary>
        private const string ErrorLogFormat = @"[{0:yyyy/MM/dd HH:mm:ss.fff}] {1:D4} {2}: {3}";

        /// <summary>
        /// ログ書込みのロックオブジェクト
        /// </summary>
        private static readonly object logWriteLockObject = new object();

        #endregion

        #region static method

        /// <summary>
        /// 処理ログにトレースを出力します。
        /// </summary>
        /// <param name="moduleName">呼出し元</param>
        /// <param name="message">出力メッセージ</param>
        public static void WriteTrace(string moduleName, string message)
        {
            if (DoWriteLog)
            {
                // Formatted with the invariant culture, so the "/" and ":" in the timestamp stay
                // literal whatever the machine's culture. The time recorded is when the line was
                // formatted, before the lock.
                string line = string.Format(CultureInfo.InvariantCulture, TraceLogFormat, DateTime.Now, moduleName, message);

                try
                {
                    // The lock keeps lines from concurrent callers from interleaving in the file.
                    lock (logWriteLockObject)
                    {
                        // AppendText creates the file if it does not exist.
                        using (StreamWriter sw = File.AppendText(FileName))
                        {
                            sw.WriteLine(line);
                        }
                    }
                }
                catch (Exception)
                {
                    // Logging stays off after a failure until something sets DoWriteLog again; the
                    // failure itself is not reported.
                    DoWriteLog = false;
                }
            }
        }

        /// <summary>
        /// 処理ログにエラーを出力します。
        /// </summary>
        /// <param name="moduleName">モジュール名称</param>
        /// <param name="errorCode">エラーコード</param>
        /// <param name="message">エラーメッセージ</param>
        public static void WriteError(string moduleName, int errorCode, string message)
        {
            if (DoWriteLog)
            {
                // The D4 format pads the code to four digits, so 7 is written as 0007.
                string line = string.Format(CultureInfo.InvariantCulture, ErrorLogFormat, DateTime.Now, errorCode, moduleName, message);

                try
                {
                    lock (logWriteLockObject)
                    {
                        using (StreamWriter sw = File.AppendText(FileName))
                        {
                            sw.WriteLine(line);
                        }
                    }
                }
                catch (Exception)
                {
                    DoWriteLog = false;
                }
            }
        }

        #endregion
    }
}
