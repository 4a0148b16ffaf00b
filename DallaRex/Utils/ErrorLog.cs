/*
 * Writes timestamped messages to MgLog.txt in an AppData folder at the system drive's root while
 * IsError is on. The Exception overload formats a block and passes it to the string overload, and
 * ErrorDebug adds the IsDebug switch in front.
 */
using System;
using System.IO;
using System.Text;

namespace DallaRex.Utils
{
    public class ErrorLog
    {
        public static bool IsError { get; set; } = true;

        /// <summary>
        /// A systemdrive of C: gives C:\AppData; if the variable is unset, the null concatenates as
        /// empty and the path becomes \AppData.
        /// </summary>
        static string pathRoot = Environment.GetEnvironmentVariable("systemdrive") + "\\AppData";

        public static void ErrorInfo(Exception ex, string data)
        {
            var strBuilder = new StringBuilder();
            strBuilder.Append("*************************************** \n");
            strBuilder.AppendFormat(" 异常发生的位置： {0} \n", data);
            strBuilder.AppendFormat(" 异常发生时间： {0} \n", DateTime.Now);
            strBuilder.AppendFormat(" 异常类型： {0} \n", ex.HResult);
            strBuilder.AppendFormat(" 导致当前异常的 Exception 实例： {0} \n", ex.InnerException);
            strBuilder.AppendFormat(" 导致异常的应用程序或对象的名称： {0} \n", ex.Source);
            strBuilder.AppendFormat(" 引发异常的方法： {0} \n", ex.TargetSite);
            strBuilder.AppendFormat(" 异常堆栈信息： {0} \n", ex.StackTrace);
            strBuilder.AppendFormat(" 异常消息： {0} \n", ex.Message);
            strBuilder.Append("***************************************");
            try
            {
                // Directory creation in the string overload sits outside its try, so this catch
                // keeps a failure there from reaching the caller.
                ErrorInfo(strBuilder.ToString());
            }
            catch (Exception) { }
        }

        public static void ErrorInfo(string msg)
        {
            if (IsError)
            {
                if (!Directory.Exists(pathRoot))
                {
                    DirectoryInfo directory = new DirectoryInfo(pathRoot);
                    directory.Create();
                }
                var strPath = Path.Combine(pathRoot, "MgLog.txt");
                // The Exception block already holds a time, so it ends up with two. The added
                // newline plus WriteLine leave a blank line between entries.
                msg = DateTime.Now.ToString() + " " + msg + "\n";
                try
                {
                    if (File.Exists(strPath))
                    {
                        using (StreamWriter writer = File.AppendText(strPath))
                        {
                            writer.WriteLine(msg);
                        }
                    }
                    else
                    {
                        using (StreamWriter writer = new StreamWriter(strPath))
                        {
                            writer.WriteLine(msg);
                            writer.Flush();
                        }
                    }
                }
                catch (Exception e) { }
            }
        }

        public static bool IsDebug { get; set; }

        public static void ErrorDebug(string msg)
        {
            // IsDebug starts false, and the message still has to pass the IsError check, so both
            // switches must be on.
            if (IsDebug)
            {
                ErrorInfo("Debug " + msg);
            }
        }
    }
}
