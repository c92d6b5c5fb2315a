using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Class that enables writes to the device debug file.
/// This class batches writes so they occur asynchronously,
/// so that writes don't slow things down appreciably.
/// </summary>
public class DebugLogger
{
    private FileStream m_debugFile;
    private IAsyncResult m_asyncWriteResult;
    private bool m_initialized = false;

    /// <summary>
    /// The log lives in the temporary cache directory, so the OS may remove it between runs.
    /// </summary>
    private static string debugFilePath = Application.temporaryCachePath + "/hideout_debug.txt";

    private static DebugLogger g_instance = new DebugLogger();
    public static DebugLogger Instance
    {
        get
        {
            return g_instance;
        }
    }
 
    /// <summary>
    /// Debug Log Method
    /// NOTE: This call gets stripped from release builds
    /// </summary>
        [Conditional("BUILD_CONFIGURATION_DEVELOPER")] 
    public void LogDebugLine(string message)
    {
        string logEntry = String.Format("{0}{1}", message, Environment.NewLine);
        // Only the first call in a process deletes the old log, so each run starts a fresh file.
        if (false == m_initialized)
        {
            if (File.Exists(debugFilePath))
            {
                File.Delete(debugFilePath);
            }
            m_initialized = true;
        }

        if (null == m_debugFile)
        {
            m_debugFile = File.Create(debugFilePath);
        }
        if (null != m_debugFile)
        {
            // if a line is still being written, finish it
            if (null != m_asyncWriteResult)
            {
                m_debugFile.EndWrite(m_asyncWriteResult);
            }

            // initiate a new write
            byte[] entryBytes = Encoding.Unicode.GetBytes(logEntry);
            // At most one write is ever pending. The bytes are UTF-16 (Encoding.Unicode), so both
            // readers must decode with the same encoding.
            m_asyncWriteResult = m_debugFile.BeginWrite(entryBytes, 0, entryBytes.Length, null, null);
        }
    }

    /// <summary>
    /// Gets the text contents of the debug file, including
    /// newline information.
    /// </summary>
    /// <returns>Debug file contents as text, with newlines.</returns>
    public string GetDebugLogLinesAsText()
    {
        // close anything for writing
        HaltLogging();

        string textContent;
        if (File.Exists(debugFilePath))
        {
            textContent = Encoding.Unicode.GetString(File.ReadAllBytes(debugFilePath));
        }
        else
        {
            textContent = string.Empty;
        }

        return textContent;
    }

    /// <summary>
    /// Gets a array of Strings containing the lines of text
    /// from the debug file
    /// </summary>
    /// <returns>Debug file contents as array of Strings</returns>
    public string[] GetDebugLogLinesAsStrings()
    {
        // close anything for writing
        HaltLogging();

        string[] textContents;
        if (File.Exists(debugFilePath))
        {
            textContents = File.ReadAllLines(debugFilePath, new UnicodeEncoding());
        }
        else
        {
            // A missing file gives null here but an empty string from GetDebugLogLinesAsText.
            textContents = null;
        }

        return textContents;
    }

    /// <summary>
    /// This waits for the pending write and closes the file. The next LogDebugLine reopens it with
    /// File.Create, which truncates it, so anything read earlier is gone from disk after the next
    /// logged line.
    /// </summary>
    private void HaltLogging()
    {
        if (false == (null == m_debugFile))
        {
            if (null != m_asyncWriteResult)
            {
                m_debugFile.EndWrite(m_asyncWriteResult);
            }
            m_debugFile.Close();
        }
        m_debugFile = null;
        m_asyncWriteResult = null;
    }
}
