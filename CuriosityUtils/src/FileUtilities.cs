using System;
using System.IO;
using com.ixteRio.utils.logging;

namespace com.ixteRio.utils
{
	/// <summary>
	/// Some handy file manipulations.
	/// 
	/// Use "getInstance()" to manipulate it.
	/// </summary>
	public class FileUtilities
	{
		
		/// <summary>
		/// Temp files live in a tmp folder under the application root.
		/// </summary>
		public FileUtilities()
		{
			tempDir = new FileInfo(ApplicationInfo.rootPath + 
			                       TEMP_DIRECTORY_PATH);
		}
		
		
		/// <summary>
		/// Lazily created single instance, guarded so concurrent callers share one.
		/// </summary>
		public static FileUtilities getInstance()
		{
			lock(typeof(FileUtilities))
			{
		    	if(theUtilities == null)
		        {
		 			theUtilities = new FileUtilities();
		        }
        	}
			return theUtilities;
		}
		
		/**
		 * Delete the given file.
		 */
		public void delete(FileInfo aFile)
		{
			if(aFile != null)
			{
				try
				{
					aFile.Delete();
				}
				catch(Exception exc)
				{
					LoggerUtil.printError(exc, log);
				}
			}
		}
		
		private FileInfo tempDir;
		private readonly string TEMP_DIRECTORY_PATH = "tmp\\";
		
		/**
		 * Give a temporary file name without creating it
		 */
		public FileInfo getTempFile(string extension)
		{
			FileInfo result = null;
			
			try
			{
				if(extension == null)
					extension = "";
				result = new FileInfo(tempDir.FullName + 
				                      UIDGenerator.getUid() +
				                      extension);
				createPath(result);
			}
			catch(Exception exc)
			{
				LoggerUtil.printError(exc, log);
			}
			
			return result;
		}
		
		/**
		 * Convenient function to close a stream
		 */
		public void closeStream(StreamWriter aStream)
		{
			if(aStream != null)
			{
				try
				{
					aStream.Close();
				}
				catch(Exception exc){}
			}
		}
		
		/**
		 * Convenient function to close a stream
		 */
		public void closeStream(StreamReader aStream)
		{
			if(aStream != null)
			{
				try
				{
					aStream.Close();
				}
				catch(Exception exc){}
			}
		}
		
		/**
		 * Convenient function to close a stream
		 */
		public void closeStream(Stream aStream)
		{
			if(aStream != null)
			{
				try
				{
					aStream.Close();
				}
				catch(Exception exc){}
			}
		}
		
		/**
		 * Write the given array of bytes to the specifed file.
		 * 
		 * Expected a relative path based on BASE PATH.
		 */
		public FileUtilities writeToFile(byte[] someBytes, string aFilePath)
		{
			return writeToFile(someBytes, aFilePath, false);
		}
		
		/// <summary>
		/// Relative paths are resolved against the application root; the parent folder is created
		/// as a side effect.
		/// </summary>
		private FileInfo getFile(String aFilePath, bool pathIsAbsolute)
		{
			FileInfo result = null;
			if(pathIsAbsolute)
				result = new FileInfo(aFilePath);
			else
				result = new FileInfo(ApplicationInfo.rootPath + aFilePath);
			createPath(result);
			
			return result;
		}
		
		/**
		 * Write the given array of bytes to the specifed file.
		 * 
		 * path can be absolute or relative.
		 */
		public FileUtilities writeToFile(
		  byte[] someBytes, string aFilePath, bool pathIsAbsolute)
		{
			// Returns this on success and null on failure so callers can test the result.
			FileUtilities result 	= this;
			FileStream fout	   			= null;
			BinaryWriter bw 			= null;
			try
			{
				FileInfo targetFile = getFile(aFilePath, pathIsAbsolute);
				// Create truncates an existing file.
				fout 				= targetFile.Create();
				bw 					= new BinaryWriter(fout);
				bw.Write(someBytes);
			}
			catch(Exception exc)
			{
				LoggerUtil.printError(exc, log);
				result 				= null;
			}
			finally
			{
				// Closing the writer also closes fout; the second close is then a no-op.
				if(bw != null)
				{
					try
					{
						bw.Close();
					}
					catch(Exception exc){}
				}
				closeStream(fout);
			}
			return result;
		}
		
		/**
		 * Write the given ascii stream to the specifed file.
		 * Expected a relative path based on BASE PATH.
		 */
		public FileUtilities writeToFile(System.IO.Stream aStream, 
		                                 string aFilePath)
		{
			return writeToFile(aStream, aFilePath, false);
		}
		
		/**
		 * Write the given ascii stream to the specifed file.
		 * The path can be absolute or relative.
		 */
		public FileUtilities writeToFile(System.IO.Stream aStream, 
		                                 string aFilePath,
		                                 bool pathIsAbsolute)
		{
			// Returns this on success and null on failure, as the byte overload does.
			FileUtilities result = this;
			StreamReader sr = null;
			StreamWriter sw = null;
			
			try
			{
				sr = new StreamReader(aStream);
				string txt = sr.ReadToEnd();
				
				sw = new StreamWriter(getFile(aFilePath, pathIsAbsolute).FullName);
				sw.Write(txt);
			}
			catch(Exception exc)
			{
				log.Error("Cannot write to path: \"" + aFilePath + 
				          "\". Root cause:\n" + LoggerUtil.getStackTrace(exc));
				LoggerUtil.printError(exc, log);
				result = null;
			}
			finally
			{
				if(sw != null)
				{
					try
					{
						sw.Flush();
						sw.Close();
					}
					catch(Exception exc){}
				}
				if(sr != null)
				{
					try
					{
						sr.Close();
					}
					catch(Exception exc){}
				}
			}
			return result;
		}
		
		/**
		 * Reads the given stream as an array of bytes.
		 */
		public byte[] readStreamAsBytes(System.IO.Stream theStream)
		{
			byte[] result = new Byte[0];
			// Reads in 200 KB chunks and grows the result by each chunk's actual byte count, so a
			// short final read adds no padding.
			byte[] chunk = new byte[204800];
			BinaryReader sr = null;
			
			try
			{
				sr = new BinaryReader(theStream);
				for(int nbRead = 0, length = 0;
				       (nbRead = sr.Read(chunk, 0, chunk.Length)) != 0;
				       chunk = new byte[chunk.Length])
				{
					length = result.Length;
					Array.Resize(ref result, result.Length + nbRead);
					Array.Copy(chunk, 0, result, length, nbRead);
				}
			}
			catch(Exception exc)
			{
				LoggerUtil.printError(exc, log);
				result = null;
			}
			finally
			{
				if(sr != null)
				{
					try
					{
						// Closes the caller's stream as well.
						sr.Close();
					}
					catch(Exception exc){}
				}
			}
			// On error, returns null rather than what was read so far.
			return result;
		}
		
		/**
		 * Reads the given stream as plain text.
		 */
		public string readStream(System.IO.Stream theStream)
		{
			// Returns "" for a null stream and null if reading fails; the stream is closed either
			// way.
			string result = "";
			StreamReader sr = null;

			if(theStream == null)
				result = "";

			else
			{
				try
				{
					sr = new StreamReader(theStream);
					result = sr.ReadToEnd();
				}
				catch(Exception exc)
				{
					LoggerUtil.printError(exc, log);
					result = null;
				}
				finally
				{
					if(sr != null)
					{
						try
						{
							sr.Close();
						}
						catch(Exception exc){}
					}
				}
			}
			return result;
		}
		
		/**
		 * Convenient function to read a file as plain text
		 */
		public string readFile(FileInfo theFile)
		{
			string result = "";

			if(theFile == null)
				result = null;

			else
				result = readStream(theFile.OpenRead());

			return result;
		}
		
		/**
		 * Returns the content of the given array of bytes
		 * as a string (reads as a stream of char)
		 */
		public string readAsString(
			byte[] someBytes)
		{
			string result 		= "";
			MemoryStream ms 	= null;
			StreamReader sr 	= null;
            try
            {
            	ms 				= new MemoryStream(someBytes);
            	sr 				= new StreamReader(ms);
                // Decoded as UTF-8 unless a byte order mark says otherwise.
                result 			= sr.ReadToEnd();
            }
            catch(Exception exc)
            {
            	LoggerUtil.printError(exc, log);
            }
            finally
            {
            	closeStream(sr);
            	closeStream(ms);
            }
            return result;
		}
		
		/**
		 * Returns a stream from the given file
		 */
		public System.IO.Stream getStream(FileInfo theFile)
		{
			// Returns null when the file is null or cannot be opened; the caller owns and must
			// close the stream.
			System.IO.Stream result = null;
			if(theFile != null)
			{
				try
				{
					result = theFile.OpenRead();
				}
				catch(Exception exc)
				{
					log.Debug("Cannot open stream for file \"" + theFile.FullName + 
					          "\". Root cause:\n" + LoggerUtil.getStackTrace(exc));
				}
			}
			return result;
		}
		
		/**
		 * Creates the given directory(ies)
		 */
		public void createPath(FileInfo aFile)
		{
			// Directory.CreateDirectory also makes any missing parent folders.
			if(aFile != null)
				if(!aFile.Directory.Exists)
					Directory.CreateDirectory(aFile.Directory.FullName);
		}

		private static Logger log = LogManager.GetLogger(typeof(FileUtilities).FullName);
		private static FileUtilities theUtilities = null;
	}
}
