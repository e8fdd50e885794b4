namespace NotificationPortal
{
    public static class FileUtility
    {
        /// <summary>
        /// With retry, an IOException (most often another process holding the file) is tried again
        /// after 10 ms, at most retryCount attempts in all. The last failure is thrown.
        /// </summary>
        public static FileStream GetFileStream(string path, FileMode mode, FileAccess access, FileShare share, bool retry, int retryCount)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    return new FileStream(path, mode, access, share);
                }
                catch (IOException) when (retry && attempt < retryCount)
                {
                    Thread.Sleep(10);
                }
            }
        }
    }
}
