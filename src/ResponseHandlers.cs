/*
 * Delegate types for handling a GameResponse and a raw HTTP text-or-error reply.
 */
using UnityEngine;

public delegate bool GameResponseHandler (GameResponse response);

public delegate void HttpResponseHandler(string text, string error);
