/*
 * Holds a server reply whose fields are filled from JSON by LitJson, with read-only accessors over
 * them.
 */
using UnityEngine;
using LitJson;

public class GameResponse
{
	public int ct;
	public JsonData result;
	public string msg;
	public int status;
	public JsonData system;
	public string url;
	
	public JsonData Data {
		get { return result; }
	}
	
	public bool IsError {
		// Any status other than 1 counts as an error, including the default 0 when no status was
		// parsed.
		get { return status != 1; }

	}
	
	public string Msg{
		get { return msg; }
	}
	
	public int Status {
		get { return status; }
	}
	
	public JsonData System {
		get { return system; }
	}

    public T Get<T>()
    {
        return result.GetType<T>();
    }
}
