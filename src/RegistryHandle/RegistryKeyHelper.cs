/*
 * Creates and deletes subkeys and values under HKEY_LOCAL_MACHINE, with every path taken relative
 * to that root. Program.Execute calls the public methods. ValueCreate first asks valueExists
 * whether the name already holds the same text and skips the write if so. It then uses
 * getValueKind to turn the kind argument into a RegistryValueKind. Each method except getValueKind
 * catches its own exceptions and shows them in a message box instead of passing them on.
 */
using System;
using Microsoft.Win32;  //注册表的命名空间
using System.Windows.Forms;

namespace RegistryHandle
{
    public class RegistryKeyHelper
    {
        /// <summary>
        /// 创建子项
        /// </summary>
        /// <param name="path"></param>
        public static void SubkeyCreate(string path)
        {
            try
            {
                RegistryKey hkml = Registry.LocalMachine;  //节点：LOCAL_MACHINE
                // CreateSubKey opens the key if it already exists and creates any missing
                // intermediate keys, so an existing path is not an error.
                hkml.CreateSubKey(path); //注册表中创建子键
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
        }

        /// <summary>
        /// 创建键值
        /// </summary>
        /// <param name="path"></param>
        public static void ValueCreate(string path, string name, string value, string KindStr)
        {
            try
            {
                // The check compares text, so stored DWord 5 matches the argument "5" and the
                // write is skipped, whatever kind was requested.
                if (valueExists(path, name, value)) //若子键和对应的值存在，就不在增加,跳出
                    return;

                RegistryKey hkml = Registry.LocalMachine;  //节点：LOCAL_MACHINE
                RegistryKey subkey = hkml.CreateSubKey(path); //以可写方式打开子键,子键不存在时先创建

                RegistryValueKind kind = getValueKind(KindStr);
                object data = value;
                if (kind == RegistryValueKind.Binary)
                    data = Array.ConvertAll(value.Split(' '), b => Convert.ToByte(b, 16));  //二进制：逗号（已换成空格）分隔的十六进制字节
                else if (kind == RegistryValueKind.MultiString)
                    data = value.Split(' ');  //多字符串：逗号（已换成空格）分隔的各项

                // For DWord and QWord the data is still a string. SetValue converts it to the
                // number type and throws if it cannot, which the catch also reports.
                subkey.SetValue(name, data, kind);
                subkey.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
        }

        /// <summary>
        /// 存在子键并且存在子键名称为findsubkey
        /// </summary>
        /// <param name="path"></param>
        /// <param name="findsubkey"></param>
        /// <returns></returns>
        static bool SubkeyExists(string path, string findsubkey)
        {
            try
            {
                RegistryKey hkml = Registry.LocalMachine;  //节点：LOCAL_MACHINE
                RegistryKey subkey = hkml.OpenSubKey(path);//以只读方式打开子键

                string[] subKeyNames;
                subKeyNames = subkey.GetSubKeyNames();

                // Returns true only when a direct child of path has exactly the name findsubkey,
                // compared case-sensitively.
                foreach (string subkeyname in subKeyNames)
                {
                    if (subkeyname == findsubkey) //找到find键
                    {
                        subkey.Close();
                        return true;
                    }
                }

                subkey.Close();
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// 存在子键，并且该子键的名称valueName和值为value存在
        /// </summary>
        /// <param name="path"></param>
        /// <param name="findName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        static bool valueExists(string path, string findName, string value)
        {
            try
            {
                RegistryKey hkml = Registry.LocalMachine;  //节点：LOCAL_MACHINE
                RegistryKey subkey = hkml.OpenSubKey(path);//以只读方式打开子键
                if (subkey == null) //子键不存在，值也不存在
                    return false;

                string[] valueNames;//一共有多少个
                valueNames = subkey.GetValueNames();

                foreach (string valueName in valueNames)
                {
                    if (valueName == findName) //先找到这个键值名称
                    {
                        object obj = subkey.GetValue(valueName);//对应的值
                        string str = obj.ToString();

                        if (str == value) //再找到value值相等的路径
                        {
                            subkey.Close();
                            return true;
                        }
                    }
                }

                subkey.Close();
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// 删除子键
        /// </summary>
        /// <param name="path"></param>
        public static void SubkeyDelete(string path)
        {
            try
            {
                RegistryKey hkml = Registry.LocalMachine;  //节点：LOCAL_MACHINE
                // Passing true makes DeleteSubKey throw when the key is missing. It also fails
                // when the key still has subkeys, and the message box shows either case.
                hkml.DeleteSubKey(path, true);
                hkml.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
        }

        /// <summary>
        /// 删除子键下的键值
        /// </summary>
        /// <param name="path"></param>
        public static void ValueDelete(string path, string name)
        {
            try
            {
                RegistryKey hkml = Registry.LocalMachine;  //对象根节点：LOCAL_MACHINE
                // DeleteValue needs the key opened writable, and it throws when the name does not
                // exist.
                RegistryKey subkey = hkml.OpenSubKey(path, true); //以可写方式打开子键
                subkey.DeleteValue(name);
                subkey.Close();
                hkml.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
        }

        //根据类型（字符串）获取类型常量，默认为string类型
        static RegistryValueKind getValueKind(string Kind)
        {
            // Matching ignores case, so "DWORD" and "dword" both give DWord. Unknown or empty
            // text, including the empty default from Program.Execute, gives String.
            Kind = Kind.ToLower();
            switch (Kind)
            {
                case "qword":
                    return RegistryValueKind.QWord;

                case "multistring":
                    return RegistryValueKind.MultiString;

                case "expandstring":
                    return RegistryValueKind.ExpandString;

                case "dword":
                    return RegistryValueKind.DWord;

                case "binary":
                    return RegistryValueKind.Binary;

                default:
                    return RegistryValueKind.String;
            }
        }
    }
}
