/*
 * Appends log lines to a single file and, when a size limit is set, moves that file to a numbered
 * archive once the tracked size reaches the limit. The constructor takes the name, layout, file
 * name and limit from TargetInfo. It creates an empty file if none exists, or else starts the size
 * count from the existing file's length. Each writeln appends under a lock, adds the message's
 * byte count and calls archiveLog, which moves the file away and recreates it empty through
 * resetFile.
 */
using System;
using System.Text;
using System.IO;

namespace com.ixteRio.utils.logging.targets
{
    public class FileTarget : ITarget
    {
        private String itsLayout;
        private String fileName;
        private FileInfo file;
        private String name;
        /// <summary>
        /// Running size estimate: only message text is counted, measured in Encoding.Default, so
        /// line breaks are not included.
        /// </summary>
        private long logSize = 0;
        /// <summary>
        /// Zero or less turns archiving off in writeln.
        /// </summary>
        private int archiveAboveSize;
        private readonly object writeLock = new object();
        public FileTarget(TargetInfo itsInfo)
        {
            itsLayout = itsInfo.layout;
            name = itsInfo.name;
            fileName = itsInfo.FileName;
            file = new FileInfo(fileName);
            archiveAboveSize = itsInfo.ArchiveAboveSize;
            if (!file.Exists) resetFile();
            else logSize = file.Length;
        }
        private void resetFile()
        {
            file = new FileInfo(fileName);
            try
            {
                // CreateText creates the file, or empties an existing one, and closing it at once
                // leaves an empty file.
                file.CreateText().Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Cannot create log file: '" + file + "' for target '" + name + "'. Root cause: " + ex);
            }
            logSize = file.Length;
        }
        private void archiveLog()
        {
            try
            {
                // The file is archived at or above the limit. With a limit of 1000, a logSize of
                // 1000 archives it and 999 does not.
                if (logSize < archiveAboveSize) return;
                String archiveFileDirName = ApplicationInfo.rootDir + "archivedLogs\\";
                // A path ending in a backslash makes Directory the archive folder itself.
                if (!(new FileInfo(archiveFileDirName).Directory.Exists))
                {
                    Directory.CreateDirectory(archiveFileDirName);
                }
                String archiveFileBaseName = archiveFileDirName + file.Name + "_";
                String archiveFileName = "";
                // we need to create a new one, probably with an index added in.
                int i = 1; // start with one.
                // find the file with the lowest number attached that doesn't exist.
                while ((new FileInfo(archiveFileName = archiveFileBaseName + i)).Exists)
                {
                    i++;
                }
                // For example, if app.log_1 and app.log_2 already exist, the file is moved to
                // app.log_3.
                file.MoveTo(archiveFileName);
                // Recreates an empty file at the original path, which also brings logSize back to
                // its length.
                resetFile();
            }
            catch (Exception ex)
            {
                // Failures are only printed, and writing continues to the current file.
                Console.WriteLine("Cannot archive file '" + file.FullName + "' (max size is:'" + archiveAboveSize + "')  for target '" + name + "'. Root cause: " + ex);
            }
        }
        public void writeln(String aMsg)
        {
            // Starts as null so the finally block can try to close it. If AppendText threw, that
            // Close attempt fails and the empty catch absorbs it.
            StreamWriter outFile = null;
            lock (writeLock) // serialize writes from multiple threads
            {
                try
                {
                    outFile = file.AppendText();
                    outFile.WriteLine(aMsg);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Cannot write to log file: '" + file + "' for target '" + name + "'. Root cause: " + ex);
                }
                finally
                {
                    try
                    {
                        outFile.Close();
                    }
                    catch { }
                    // This runs inside the lock, so an archive move never overlaps another
                    // thread's write.
                    if (archiveAboveSize  > 0)
                    {
                        logSize += Encoding.Default.GetByteCount(aMsg);
                        archiveLog();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the TargetInfo layout unchanged; writeln writes messages without applying it.
        /// </summary>
        public String layout
        {
            get { return itsLayout; }
        }
    }
}
