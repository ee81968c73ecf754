/*
 * Downloads one URL on a background thread into a fixed file, test.mp4, under savePath, resuming
 * from the bytes already on disk. A HEAD request gives the total length, then a ranged GET
 * continues from the current file length. progress is updated as a 0 to 1 fraction. Close sets a
 * stop flag that is checked between 1024-byte chunks. The callback runs on the worker thread, and
 * only when progress reaches 1.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;

public class HttpDownLoad
{
    /// <summary>
    /// Written by Close on the caller's thread and read by the worker loop between chunks.
    /// </summary>
    private bool isStop = false;
    private Thread thread;
    public float progress { get; private set; }
    public bool isDone { get; private set; }
    public void DownLoad(string url, string savePath, System.Action callBack)
    {
        isStop = false;
        thread = new Thread(() =>
        {
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);

            }
            string fileName = savePath + "/test.mp4";
            Debug.Log("1111111111111111111");
            

            // OpenOrCreate keeps existing content, so the file length is the resume offset; with
            // 300 of 1000 bytes on disk, the request starts at byte 300.
            FileStream fileStream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write);
            long fileLength = fileStream.Length;

            Debug.Log(fileName);

            long totalLength = GetLength(url);
            
            Debug.LogError(totalLength);
            Debug.Log("fileLength="+ fileLength+ ",totalLength" + totalLength);
            // A file already as long as the total skips the request and counts as complete.
            if (fileLength < totalLength)
            {
                fileStream.Seek(fileLength, SeekOrigin.Begin);
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                // Asks the server for bytes from the resume offset to the end.
                request.AddRange(fileLength);
                Stream stream = request.GetResponse().GetResponseStream();
                byte[] bytes = new byte[1024];
                int length = stream.Read(bytes, 0, bytes.Length);
                while (length > 0)
                {
                    if(isStop)
                    {
                        break;
                    }
                    fileStream.Write(bytes, 0, length);
                    fileLength += length;
                    // Recomputed after every chunk from the bytes written so far, e.g. 512 of 1024
                    // gives 0.5.
                    progress = (float)fileLength / totalLength;
                    Debug.Log("progress="+ progress);
                    length = stream.Read(bytes, 0, bytes.Length);
                }
                stream.Close();
                stream.Dispose();
            }
            else
            {
                progress = 1;
            }
            fileStream.Close();
            fileStream.Dispose();

            // A stopped download leaves progress below 1, so isDone stays false and the callback
            // does not run; the partial file remains for the next call to resume.
            if (progress == 1)
            {
                isDone = true;
                if (callBack != null)
                {
                    callBack();
                }
            }

            Debug.Log(isDone);
        });
        // A background thread does not keep the process alive.
        thread.IsBackground = true;
        thread.Start();
    }

    private long GetLength(string url)
    {
        Debug.Log(url);
        HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
        // HEAD returns headers only, so ContentLength is read without downloading the body.
        request.Method = "HEAD";
        using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
        {
            return response.ContentLength;
        }
    }
    public void Close()
    {
        isStop = true;
    }
}
