/*
 * Reads, writes, checks and deletes files in a save folder under Application.persistentDataPath.
 * It follows the same path and folder-creation scheme as UFile, which uses cache storage instead.
 * Failures are logged and swallowed rather than thrown: write returns quietly and read returns the
 * given default.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

class PFile
{
	private const string SAVEDIR = "save";
    public PFile()
    {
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
		Debug.Log("File Write " + Application.persistentDataPath + "/" + SAVEDIR + "/" + fileName);
		
		string SavePath = Application.persistentDataPath + "/" + SAVEDIR + "/" + fileName;
		string FileDir = SAVEDIR + "/" + fileName;
		string tmpDir = string.Empty;
		
		// Creates each directory on the way to the file. For a fileName of a/b.txt it makes save
		// and then save/a; the last segment is the file itself and is skipped by the Length - 1
		// bound.
		string[] paths = FileDir.Split('/');
		for (int i=0;i<paths.Length - 1;i++)
		{			
			tmpDir += paths[i];
			if (!Directory.Exists(Application.persistentDataPath + "/" + tmpDir))
			{
				Directory.CreateDirectory(Application.persistentDataPath + "/" + tmpDir);			
			}			
			tmpDir += "/";
		}	

        try
        {
			// FileMode.Create truncates an existing file, so each write replaces the whole
			// content.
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
	/// If the name resolves to a directory, that directory is deleted recursively; otherwise a file
	/// is deleted. A missing path is ignored.
	/// </summary>
	public static void del(string fileName)
	{
        if (string.IsNullOrEmpty(fileName))
        {
            return;
        }

		string SavePath = Application.persistentDataPath + "/" + SAVEDIR + "/" + fileName;
        if (Directory.Exists(SavePath))
        {
			Directory.Delete(SavePath, true);
        }
        else if (File.Exists(SavePath))
        {
            File.Delete(SavePath);
        }
     
	}

    public static bool exist(string fileName)
    {
		
        // There is no empty-name guard here. An empty name resolves to the save folder itself, and
        // File.Exists reports false for a directory.
        string SavePath = Application.persistentDataPath + "/" + SAVEDIR + "/" + fileName;
        

        return File.Exists(SavePath);
		
    }
    public static string read(string fileName, string defaultstr = null)
    {
        string returnStr = defaultstr;

		Debug.Log("File Read " + Application.persistentDataPath + "/" + SAVEDIR + "/" + fileName);
		string SavePath = Application.persistentDataPath + "/" + SAVEDIR + "/" + fileName;
		
		FileStream FileS = null;
		StreamReader SR = null;
		
        try
        {
			// FileMode.Open throws when the file is missing, which lands in the catch and yields
			// defaultstr.
			FileS = new FileStream(SavePath, FileMode.Open);			
			SR = new StreamReader(FileS);
			returnStr = SR.ReadToEnd();
        }
        catch (Exception e)
        {
			Debug.Log("File Read File Not Found " + Application.persistentDataPath + "/" + SAVEDIR + "/" + fileName + " " + e.ToString());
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

}
