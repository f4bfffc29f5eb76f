using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.Configuration;

namespace DoCLite.Models
{
    /// <summary>
    /// Thin FtpWebRequest wrapper; the request and response fields are shared, so one instance must
    /// not be used from several threads at once.
    /// </summary>
    class FTP
    {
        private string host = null;
        private string user = null;
        private string pass = null;
        private FtpWebRequest ftpRequest = null;
        private FtpWebResponse ftpResponse = null;
        private Stream ftpStream = null;
        /// <summary>
        /// Copy chunk size, in bytes, for uploads and downloads.
        /// </summary>
        private int bufferSize = 2048;
        //FTP credentials
        private static String ftpServer;
        private static String ftpUsername;
        private static String ftpPassword;

        //***********  Connect to ftp
        public FTP(string hostIP, string userName, string password) { host = hostIP; user = userName; pass = password; }

        /* * ***********  Download File from FTP  * */
        public void download(string remoteFile, string localFile)
        {
            //establish connection
            string address = host + "/" + remoteFile;
            ftpRequest = (FtpWebRequest)FtpWebRequest.Create(new Uri(address));
            ftpRequest.Credentials = new NetworkCredential(user, pass);
            ftpRequest.UseBinary = true;
            ftpRequest.UsePassive = true;
            ftpRequest.KeepAlive = false;
            ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
            //open stream to read file 
            ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
            ftpStream = ftpResponse.GetResponseStream();
            FileStream localFileStream = null;

            try
            {
                // FileMode.Create truncates any existing local file of the same name.
                localFileStream = new FileStream(localFile, System.IO.FileMode.Create);
                //buffer for read and write
                byte[] byteBuffer = new byte[bufferSize];
                // Reads until Read returns 0, which marks the end of the remote stream.
                int bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
                while (bytesRead > 0)
                {
                    localFileStream.Write(byteBuffer, 0, bytesRead);
                    bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
                }
            }
            catch (Exception)
            {
                // A partial local copy is removed, and the error reaches the caller, so the
                // remote file is not deleted.
                if (localFileStream != null) { localFileStream.Close(); File.Delete(localFile); }
                throw;
            }
            finally
            {
                //close streams
                if (localFileStream != null) localFileStream.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
            }
        }

        /* * ******  Upload File to FTP  * */
        public void upload(string remoteFile, string localFile)
        {
            try
            {
                // establish FTP connection
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + remoteFile);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;
                // The local file is opened first, so a missing or locked file fails before any
                // request stream is open.
                FileStream localFileStream = new FileStream(localFile, System.IO.FileMode.Open);
                // open stream to send file
                ftpStream = ftpRequest.GetRequestStream();
                //buffer for the file stream
                byte[] byteBuffer = new Byte[bufferSize];
                int bytesSent = localFileStream.Read(byteBuffer, 0, bufferSize);
                // submit file 
                try
                {
                    while (bytesSent != 0)
                    {
                        // Writes only the bytes actually read, so the final short chunk carries no
                        // stale buffer data.
                        ftpStream.Write(byteBuffer, 0, bytesSent);
                        bytesSent = localFileStream.Read(byteBuffer, 0, bufferSize);
                    }
                }
                catch (Exception ex) { Console.WriteLine(ex.ToString()); }
                // close streams
                localFileStream.Close();
                ftpStream.Close();
                ftpRequest = null;
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
        }

        /* ********  Delete File on FTP Server  * */
        public void delete(string deleteFile)
        {
            try
            {
                /* Create an FTP Request */
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + deleteFile);
                /* Log in to the FTP Server with the User Name and Password Provided */
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                /* When in doubt, use these options */
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                /* Specify the Type of FTP Request */
                ftpRequest.Method = WebRequestMethods.Ftp.DeleteFile;
                /* Establish Return Communication with the FTP Server */
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                /* Resource Cleanup */
                ftpResponse.Close();
                ftpRequest = null;
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
        }

        /* * ******  Rename File on FTP Server  * */
        public void rename(string currentFileNameAndPath, string newFileName)
        {
            try
            {
                /* Create an FTP Request 
                 * Note: The Request needs to be created using the original FileName / Directory Name
                 */
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + currentFileNameAndPath);
                /* Log in to the FTP Server with the User Name and Password Provided */
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                /* When in doubt, use these options */
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                /* Specify the Type of FTP Request */
                ftpRequest.Method = WebRequestMethods.Ftp.Rename;
                /* Rename the File */
                ftpRequest.RenameTo = newFileName;
                /* Establish Return Communication with the FTP Server */
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                /* Resource Cleanup */
                ftpResponse.Close();
                ftpRequest = null;
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
        }

        /* * ******  Create a New Directory on FTP Server  * */
        public void createDirectory(string newDirectory)
        {
            try
            {
                /* Create an FTP Request */
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + newDirectory);
                /* Log in to the FTP Server with the User Name and Password Provided */
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                /* When in doubt, use these options */
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                /* Specify the Type of FTP Request */
                ftpRequest.Method = WebRequestMethods.Ftp.MakeDirectory;
                /* Establish Return Communication with the FTP Server */
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                /* Resource Cleanup */
                ftpResponse.Close();
                ftpRequest = null;
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
        }

        /* * ******  Get the Date/Time a File was Created  * */
        public string getFileCreatedDateTime(string fileName)
        {
            try
            {
                /* Create an FTP Request */
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + fileName);
                /* Log in to the FTP Server with the User Name and Password Provided */
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                /* When in doubt, use these options */
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                /* Specify the Type of FTP Request */
                ftpRequest.Method = WebRequestMethods.Ftp.GetDateTimestamp;
                /* Establish Return Communication with the FTP Server */
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                /* Establish Return Communication with the FTP Server */
                ftpStream = ftpResponse.GetResponseStream();
                /* Get the FTP Server's Response Stream */
                StreamReader ftpReader = new StreamReader(ftpStream);
                /* Store the Raw Response */
                string fileInfo = null;
                /* Read the Date/Time from the Response, whose Stream is empty */
                try { fileInfo = ftpResponse.LastModified.ToString(); }
                catch (Exception ex) { Console.WriteLine(ex.ToString()); }
                /* Resource Cleanup */
                ftpReader.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                /* Return File Created Date Time */
                return fileInfo;
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            /* Return an Empty string if an Exception Occurs */
            return "";
        }

        /* * ******  Get the Size of a File  * */
        public string getFileSize(string fileName)
        {
            try
            {
                /* Create an FTP Request */
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + fileName);
                /* Log in to the FTP Server with the User Name and Password Provided */
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                /* When in doubt, use these options */
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                /* Specify the Type of FTP Request */
                ftpRequest.Method = WebRequestMethods.Ftp.GetFileSize;
                /* Establish Return Communication with the FTP Server */
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                /* Establish Return Communication with the FTP Server */
                ftpStream = ftpResponse.GetResponseStream();
                /* Get the FTP Server's Response Stream */
                StreamReader ftpReader = new StreamReader(ftpStream);
                /* Store the Raw Response */
                string fileInfo = null;
                /* Read the Size from the Response, whose Stream is empty */
                try { fileInfo = ftpResponse.ContentLength.ToString(); }
                catch (Exception ex) { Console.WriteLine(ex.ToString()); }
                /* Resource Cleanup */
                ftpReader.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                /* Return File Size */
                return fileInfo;
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            /* Return an Empty string if an Exception Occurs */
            return "";
        }

        /* * ******  Directory List Simple  * */
        public string[] directoryListSimple(string directory)
        {
            try
            {
                /* Create an FTP Request */
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + directory);
                /* Log in to the FTP Server with the User Name and Password Provided */
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                /* When in doubt, use these options */
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                /* Specify the Type of FTP Request */
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
                /* Establish Return Communication with the FTP Server */
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                /* Establish Return Communication with the FTP Server */
                ftpStream = ftpResponse.GetResponseStream();
                /* Get the FTP Server's Response Stream */
                StreamReader ftpReader = new StreamReader(ftpStream);
                /* Store the Raw Response */
                string directoryRaw = null;
                /* Read Each Line of the Response and Append a Pipe to Each Line for Easy Parsing */
                try { while (!ftpReader.EndOfStream) { directoryRaw += ftpReader.ReadLine() + "|"; } }
                catch (Exception ex) { Console.WriteLine(ex.ToString()); }
                /* Resource Cleanup */
                ftpReader.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                /* Return the Directory Listing as a string Array by Parsing 'directoryRaw' with the appended | delimiter */
                try { string[] directoryList = directoryRaw.Split("|".ToCharArray()); return directoryList; }
                catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            /* Return an Empty string Array if an Exception Occurs */
            return new string[] { "" };
        }

        /* * ******  Directory List Detailed  * */
        //   The Directory List Detailed function seems to return an array with additional empty cells in between entries.
        // It is probably safe to use the simple directory listing because you could call the file date function for more info.
        public string[] directoryListDetailed(string directory)
        {
            try
            {
                /* Create an FTP Request */
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + directory);
                /* Log in to the FTP Server with the User Name and Password Provided */
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                /* When in doubt, use these options */
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                /* Specify the Type of FTP Request */
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                /* Establish Return Communication with the FTP Server */
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                /* Establish Return Communication with the FTP Server */
                ftpStream = ftpResponse.GetResponseStream();
                /* Get the FTP Server's Response Stream */
                StreamReader ftpReader = new StreamReader(ftpStream);
                /* Store the Raw Response */
                string directoryRaw = null;
                /* Read Each Line of the Response and Append a Pipe to Each Line for Easy Parsing */
                try { while (!ftpReader.EndOfStream) { directoryRaw += ftpReader.ReadLine() + "|"; } }
                catch (Exception ex) { Console.WriteLine(ex.ToString()); }
                /* Resource Cleanup */
                ftpReader.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                /* Return the Directory Listing as a string Array by Parsing 'directoryRaw' with the appended | delimiter */
                try { string[] directoryList = directoryRaw.Split("|".ToCharArray()); return directoryList; }
                catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            /* Return an Empty string Array if an Exception Occurs */
            return new string[] { "" };
        }


        //Pulls the benchmark result files from the FTP server into App_Data and removes them from the server
        public static void FtpPullFromServer() {
            string applicationPath = System.Web.HttpContext.Current.Server.MapPath("~");

            /*************Paths on FTP SERVER ************************/
            string pathLightParr100 = "/Benchmarks/Light/LMbench/Parr/100Mb/";
            string pathLightParr500 = "/Benchmarks/Light/LMbench/Parr/500Mb/";
            string pathLightParr1000 = "/Benchmarks/Light/LMbench/Parr/1000Mb/";
            string pathLightSeq100 = "/Benchmarks/Light/LMbench/Seq/100Mb/";
            string pathLightSeq500 = "/Benchmarks/Light/LMbench/Seq/500Mb/";
            string pathLightSeq1000 = "/Benchmarks/Light/LMbench/Seq/1000Mb/";
            //get credentials from the server 
            System.Configuration.Configuration rootWebConfig = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~/Web.config");
            ftpServer = "ftp://" + rootWebConfig.AppSettings.Settings["FTPServer"].Value;
            ftpUsername = rootWebConfig.AppSettings.Settings["FtpUser"].Value;
            ftpPassword = rootWebConfig.AppSettings.Settings["FtpPassword"].Value;

            //seq dir lightweight data-sets
            pullFiles(applicationPath, pathLightSeq100);
            pullFiles(applicationPath, pathLightSeq500);
            pullFiles(applicationPath, pathLightSeq1000);
            //parallel dir lightweight data-sets
            pullFiles(applicationPath, pathLightParr100);
            pullFiles(applicationPath, pathLightParr500);
            pullFiles(applicationPath, pathLightParr1000);
        }
        /// <summary>
        /// Resolves both paths fully and compares prefixes, so a name containing ".." cannot place
        /// a file outside the target folder.
        /// </summary>
        private static bool IsInsideFolder(string filePath, string folder)
        {
            // The trailing separator stops a sibling such as "100Mb2" from matching "100Mb".
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(filePath).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        //FTP pull
        public static void pullFiles(string localPath, string specificPath)
        {
            // Uses the static settings, so FtpPullFromServer must have filled them first.
            FTP ftpClient = new FTP(ftpServer, ftpUsername, ftpPassword);

            //Download all new files
            string[] list = ftpClient.directoryListDetailed(specificPath); //source ftpdata

            for (int i = 0; i < list.Count(); i++)
            {
                string dirEntry = list[i];
                // Skips the empty entries left by the listing's trailing delimiter.
                if (dirEntry.Length > 0)
                {
                    // Keeps the text after the last space, so file names that contain spaces get
                    // cut short.
                    dirEntry = dirEntry.Substring(dirEntry.LastIndexOf(' ')).Trim(); //keep only the filename from the list

                    // Maps "/Benchmarks/.../100Mb/" to the same folder under App_Data, so the folder
                    // path ends with a separator and the file name can be appended directly.
                    string localFolder = localPath + "/App_Data" + specificPath;
                    string localFile = localFolder + dirEntry;
                    if (!IsInsideFolder(localFile, localFolder))
                    {
                        // Entries that would resolve outside the target folder are neither
                        // downloaded nor deleted.
                        continue;
                    }

                    // If download throws, delete is never reached, so the remote file remains;
                    // the error is printed and the remaining entries are still pulled.
                    try
                    {
                        ftpClient.download(specificPath + dirEntry, localFile);
                        ftpClient.delete(specificPath + dirEntry);
                    }
                    catch (Exception ex) { Console.WriteLine(ex.ToString()); }
                }
            }
        }
    }
}
