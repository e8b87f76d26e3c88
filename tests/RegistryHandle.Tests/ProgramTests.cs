/*
 * Drives the program's entry point with command-line style arguments, in which a comma inside an
 * argument stands for a space, and then reads HKEY_LOCAL_MACHINE to check the result. Every test
 * works under one test subkey. xUnit builds a new instance for each test, so Dispose removes that
 * subkey after every test.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace RegistryHandle.Tests
{
    //通过 Program.Main 按用户输入的参数（逗号代替空格）测试每项操作
    public class ProgramTests : IDisposable
    {
        const string Root = @"SOFTWARE\RegistryHandle Tests";  //测试用的子键

        static void Run(params string[] args)
        {
            // Passes the whole string array as the single argument, to match a Main that takes
            // string[].
            typeof(RegistryKeyHelper).Assembly.EntryPoint.Invoke(null, new object[] { args });  //调用 Program.Main
        }

        static RegistryKey Open(string path)
        {
            // Opens read-only and returns null when the key is absent, which is what the delete
            // and no-change tests assert.
            return Registry.LocalMachine.OpenSubKey(path);
        }

        public void Dispose()
        {
            // Passing false means no exception when Root was never created, as in the
            // too-few-arguments test.
            Registry.LocalMachine.DeleteSubKeyTree(Root, false);  //清理测试子键
        }

        [Fact]
        public void SubkeyCreateMakesTheKey()
        {
            // Each comma becomes a space, so the key is looked up as "My App".
            Run("subkeycreate", @"SOFTWARE\RegistryHandle,Tests\My,App");
            Assert.NotNull(Open(Root + @"\My App"));
        }

        [Fact]
        public void SubkeyDeleteRemovesTheKey()
        {
            Registry.LocalMachine.CreateSubKey(Root + @"\Old");
            Run("subkeydelete", @"SOFTWARE\RegistryHandle,Tests\Old");
            Assert.Null(Open(Root + @"\Old"));
        }

        [Fact]
        public void ValueCreateStoresTheValueWithItsKind()
        {
            Registry.LocalMachine.CreateSubKey(Root);
            string path = @"SOFTWARE\RegistryHandle,Tests";
            Run("valuecreate", path, "My,Name", "hello,world");
            Run("valuecreate", path, "Path", "%TEMP%", "expandstring");
            Run("valuecreate", path, "D", "7", "dword");
            Run("valuecreate", path, "Q", "8", "qword");
            // Binary data is given as comma-separated hex bytes, checked against 0x01, 0xab, 0xff
            // below.
            Run("valuecreate", path, "B", "01,ab,ff", "binary");
            // For multistring the commas split the items instead of becoming spaces.
            Run("valuecreate", path, "M", "a,b,c", "multistring");
            // No kind is given here, so the value is expected to be stored as the string "5".
            Run("valuecreate", path, "N", "5");
            Run("valuecreate", path, "N", "5", "dword");  //同名同值已存在，不再写入
            Run("valuecreate", path + @"\New", "V", "1");  //子键不存在时先创建

            RegistryKey key = Open(Root);
            Assert.Equal("hello world", key.GetValue("My Name"));
            Assert.Equal(RegistryValueKind.String, key.GetValueKind("My Name"));
            Assert.Equal(RegistryValueKind.ExpandString, key.GetValueKind("Path"));
            // A DWORD value reads back as a boxed int and a QWORD as a long, hence 7 and 8L.
            Assert.Equal(7, key.GetValue("D"));
            Assert.Equal(8L, key.GetValue("Q"));
            Assert.Equal(new byte[] { 0x01, 0xab, 0xff }, key.GetValue("B"));
            Assert.Equal(new[] { "a", "b", "c" }, key.GetValue("M"));
            Assert.Equal("5", key.GetValue("N"));
            Assert.Equal("1", Open(Root + @"\New").GetValue("V"));
        }

        [Fact]
        public void ValueDeleteRemovesOnlyThatValue()
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(Root);
            key.SetValue("Gone Value", "1");
            key.SetValue("Kept", "2");
            Run("valuedelete", @"SOFTWARE\RegistryHandle,Tests", "Gone,Value");
            Assert.Equal(new[] { "Kept" }, Open(Root).GetValueNames());
        }

        [Fact]
        public void FewerThanTwoArgumentsChangesNothing()
        {
            Run("subkeycreate");
            Assert.Null(Open(Root));
        }

        [Fact]
        public void FailureShowsMessageBoxAndChangesNothing()
        {
            Registry.LocalMachine.CreateSubKey(Root + @"\kept");
            int boxes = 0;
            Thread thread = new Thread(() =>  //新线程的消息队列未收到过 Application.Exit 的退出消息
            {
                // This WinForms timer ticks on this thread while the message box's modal loop
                // pumps messages, so it can close the box.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms)  //找到消息框并关闭
                    {
                        boxes++;
                        box.Close();
                        // Stopping after the first open form means each tick closes and counts at
                        // most one box.
                        break;
                    }
                };
                timer.Start();
                Run("subkeydelete", @"SOFTWARE\RegistryHandle,Tests\Missing");
                timer.Stop();
            });
            // WinForms message boxes need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The timeout makes a box that never closes fail the test instead of hanging it.
            Assert.True(thread.Join(30000));
            Assert.Equal(1, boxes);
            Assert.Equal(new[] { "kept" }, Open(Root).GetSubKeyNames());
        }
    }
}
