/*
 * Starts a bundled uploader executable on a recorded-data folder, either by typing a command into
 * a piped cmd.exe or by running it through the PowerShell call operator.
 */
using System.IO;
using UnityEngine;
using System.Diagnostics;

public static class DBManager
{
    public static void uploadData()
    {
        string uploadToMySQL = Path.Combine(Application.streamingAssetsPath, "uploadToMySQL.exe");
        string fileRootPath = Path.Combine(ConfigData.record_root, "Somatosensory", "Data", "Somatosensory");

        //创建CMD进程
        Process process = new Process();
        ProcessStartInfo startInfo = new ProcessStartInfo
        {
            FileName = "cmd.exe",//cmd路径
            UseShellExecute = false,//是否用操作系统的shell启动
            RedirectStandardInput = true,//接受来自调用程序的输入信息
            // Output stays on the console: pipes nobody reads (closed below) could fail the uploader's writes.
            RedirectStandardOutput = false,
            RedirectStandardError = false,
            CreateNoWindow = false //是否显示CMD窗体
        };

        process.StartInfo = startInfo;
        process.Start();

        // Both paths are wrapped in double quotes so that spaces inside them do not split the
        // command line.
        string command = "\"" + uploadToMySQL + "\" --path \"" + fileRootPath + "\"";
        process.StandardInput.WriteLine(command);  // 向CMD发送命令
        process.Close();

    }

    // 使用PowerShell启动上传程序
    public static void UploadUsersData(string exePath, string fileRootPath)
    {
        // Single quotes are doubled, which is the escape inside PowerShell single-quoted strings,
        // so a'b becomes a''b; null paths become empty.
        string arguments = "& '" + (exePath ?? "").Replace("'", "''") + "' --path '" + (fileRootPath ?? "").Replace("'", "''") + "'";
        Process process = Process.Start("powershell.exe", arguments);
        // Blocks the caller until PowerShell exits.
        process.WaitForExit();
        process.Close();
    }

}
