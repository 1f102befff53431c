/*
 * Stores files in a .save folder under Application.temporaryCachePath. It offers the same write,
 * read, exist and del operations as PFile, plus helpers that return the full path. MainModel keeps
 * its card list here under the deviceId, and ShareModel takes image paths from here.
 * writeToAndroid is the exception: it writes straight into Application.persistentDataPath.
 * Failures are logged, not thrown, so a failed write shows only through exist or read.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

class UFile
{
	private const string SAVEDIR = ".save";

	/// <summary>
	/// Writes at the root of persistentDataPath through Path.Combine and creates no directories, so
	/// any subfolders in fileName must already exist.
	/// </summary>
	public static void writeToAndroid(string fileName, byte[] data)
	{
		if (string.IsNullOrEmpty (fileName)) {			
			Debug.LogWarning("File Write FileName is empty");
			return;
		}
		
		string SavePath = Path.Combine (Application.persistentDataPath, fileName);
		try
		{
			using (FileStream stream = new FileStream(SavePath, FileMode.Create))
			{
				stream.Write(data, 0, data.Length);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);		
		}
		
	}



    public static void write(string fileName, string data)
    {
		if (string.IsNullOrEmpty (fileName)) {			
			Debug.LogWarning("File Write FileName is empty");
			return;
		}
        byte[] byteData = Encoding.UTF8.GetBytes(data);
        write(fileName, byteData);
    }

    public static void write(string fileName, byte[] data)
    {
		if (string.IsNullOrEmpty (fileName)) {			
			Debug.LogWarning("File Write FileName is empty");
			return;
		}
		
		//check the dir is exist
		Debug.Log("File Write " + Application.temporaryCachePath + "/" + SAVEDIR + "/" + fileName);

		string SavePath = Application.temporaryCachePath + "/" + SAVEDIR + "/" + fileName;
		string FileDir = SAVEDIR + "/" + fileName;
		string tmpDir = string.Empty;
		
		string[] paths = FileDir.Split('/');
		// Uses the same directory walk as PFile.write, rooted at the cache path.
		for (int i=0;i<paths.Length - 1;i++)
		{			
			tmpDir += paths[i];
			if (!Directory.Exists(Application.temporaryCachePath + "/" + tmpDir))
			{
				Directory.CreateDirectory(Application.temporaryCachePath + "/" + tmpDir);			
			}			
			tmpDir += "/";
		}	

        try
        {
			using (FileStream stream = new FileStream(SavePath, FileMode.Create))
			{
				stream.Write(data, 0, data.Length);
			}

            return;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return;
        }
    }

    /// <summary>
    /// Returns the full path only when the file exists and null otherwise, whereas path() returns
    /// it in every case.
    /// </summary>
    public static string GetFileAdd(string fileName)
    {
        if (exist(fileName))
        {
            return Application.temporaryCachePath + "/" + SAVEDIR + "/" + fileName;
        }
        return null;
    }
	
	public static void del(string fileName)
	{
        if (string.IsNullOrEmpty(fileName))
        {
            return;
        }

        string SavePath = Application.temporaryCachePath + "/" + SAVEDIR + "/" + fileName;
        // Unlike PFile.del, this removes only files, never directories.
        if (exist(fileName))
        {
            Debug.Log("File Del:" + SavePath);
            File.Delete(SavePath);
        }
     
	}

    public static bool exist(string fileName)
    {
        string SavePath = Application.temporaryCachePath + "/" + SAVEDIR + "/" + fileName;
        

        return File.Exists(SavePath);
    }

    public static string path(string fileName)
    {
        return Application.temporaryCachePath + "/" + SAVEDIR + "/" + fileName;
    }

    public static string read(string fileName, string defaultstr = null)
    {
        string returnStr = defaultstr;
		
		Debug.Log("File Read " + Application.temporaryCachePath + "/" + SAVEDIR + "/" + fileName);
        string SavePath = Application.temporaryCachePath + "/" + SAVEDIR + "/" + fileName;
		
		FileStream FileS = null;
		StreamReader SR = null;
		
        try
        {
            // A missing file throws here, and read then returns defaultstr.
            FileS = new FileStream(SavePath, FileMode.Open);			
			SR = new StreamReader(FileS);
			returnStr = SR.ReadToEnd();
        }
        catch (Exception e)
        {
            Debug.Log("File Read File Not Found " + Application.temporaryCachePath + "/" + SAVEDIR + "/" + fileName + " " + e.ToString());
			returnStr = defaultstr;
        }
		finally
		{
			if (FileS != null)
				FileS.Dispose();
			
			if (SR != null)
				SR.Dispose();
		}
		
		return returnStr;
    }

    /// <summary>
    /// Returns null for an empty name or for any read error, so callers must check the result.
    /// </summary>
    public static byte[] file_get_contents_byte(string fileName)
    {
        byte[] returnBytes = null;
        if (!string.IsNullOrEmpty(fileName))
        {
            Debug.Log("File Read " + Application.temporaryCachePath + "/" + SAVEDIR + "/" + fileName);
            string SavePath = Application.temporaryCachePath + "/" + SAVEDIR + "/" + fileName;

            try
            {
                returnBytes = File.ReadAllBytes(SavePath);
            }
            catch (Exception)
            {
                Debug.Log("File not find " + Application.temporaryCachePath + "/" + SAVEDIR + "/" + fileName);
            }
        }
        return returnBytes;
    }

}
