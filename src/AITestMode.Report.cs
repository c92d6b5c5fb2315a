using System.IO;
using System.Text;

public partial class AITestMode
{
    internal override GameModeEnum GetGameMode()
    {
        return GameModeEnum.AITest;
    }

    /// <summary>
    /// Writes the match log and the AI's turn logs to a temporary file and puts it on the bug
    /// upload server.
    /// </summary>
    public static void UploadReport()
    {
        DebugEx.OnError -= UploadReport;

        StringBuilder report = new StringBuilder(Log.ToString());
        foreach (StringBuilder turnLog in AITurnState.Logs)
        {
            report.Append(turnLog.ToString());
        }

        string path = Util.FormatTempFilePath(true, "AITest", ".txt");
        File.WriteAllText(path, report.ToString());
        UnityEngine.Debug.Log("AI test report: " + path);
        CoroutineKeeper.Instance().StartCoroutine(Util.UploadFiles(path));
    }
}
