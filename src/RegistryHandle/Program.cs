/*
 * Command-line entry point that edits keys and values under HKEY_LOCAL_MACHINE, given an operation
 * name and a key path as the first two arguments. It checks whether the process runs as an
 * administrator. If it does, Execute passes the arguments to RegistryKeyHelper. If not, it starts
 * this same executable again with the "runas" verb and the same arguments, then exits, so the work
 * happens in the elevated copy.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace RegistryHandle
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        static void Main(string[] args)
        {
            // With fewer than two arguments there is no operation or path, so nothing is changed.
            if (args.Length < 2)
            {
                Application.Exit();
            }
            else
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                //判断是否拥有管理员权限
                System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
                if (principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
                {
                    Execute(args); //拥有administrator权限则直接运行
                }
                else
                {
                    //没有管理员权限，就申请管理员权限重新启动
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    // The runas verb only takes effect through the shell, so UseShellExecute must
                    // be true here.
                    startInfo.UseShellExecute = true;
                    startInfo.WorkingDirectory = Environment.CurrentDirectory;
                    startInfo.FileName = Application.ExecutablePath;
                    startInfo.Verb = "runas"; //以管理员身份运行
                    try
                    {
                        //设置启动动作,确保以管理员身份运行
                        string args2 = "";
                        foreach (string argItem in args)
                        {
                            // Arguments carry commas instead of spaces, so joining them with
                            // single spaces keeps them apart: {"valuecreate","Software\My,App"}
                            // becomes "valuecreate Software\My,App" and splits back into the same
                            // two arguments.
                            args2 += (argItem + " ");
                        }

                        startInfo.Arguments = args2.Trim();  //重新传入的参数加一个空格，不加会将两个参数混在一起.末尾去除多余的空格
                        System.Diagnostics.Process.Start(startInfo);
                    }
                    catch
                    {
                        // If starting fails, for example when the elevation prompt is declined,
                        // the method returns without calling Application.Exit.
                        return;  //不需要启动任何进程，直接返回
                    }
                }
                Application.Exit();
            }
        }

        static void Execute(string[] args)
        {
            // An operation name matching none of the four cases below falls through the switch and
            // changes nothing.
            string optType = args[0].ToLower();  //操作类型：参数转为小写
            string path = args[1].Replace(",", " ");  //空格不能直接传递，所以用，替代，在重新传递给path

            string name = "";
            string value = "";
            string KindStr = "";

            if (args.Length >= 3)
                name = args[2].Replace(",", " ");  //空格不能直接传递，所以用，替代
            if (args.Length >= 4)
                value = args[3].Replace(",", " ");  //空格不能直接传递，所以用，替代
            if (args.Length >= 5)
                KindStr = args[4];   //类型，不用替换空格，只考虑第5个参数出现的情况，第5个参数之后的不理会

            switch (optType)
            {
                case "subkeycreate":
                    RegistryKeyHelper.SubkeyCreate(path);
                    break;

                case "subkeydelete":
                    RegistryKeyHelper.SubkeyDelete(path);
                    break;

                case "valuecreate":
                    RegistryKeyHelper.ValueCreate(path, name, value, KindStr);
                    break;

                case "valuedelete":
                    RegistryKeyHelper.ValueDelete(path, name);
                    break;
            }
        }
    }
}
