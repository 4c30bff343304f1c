/*
 * Serializable shape of a login reply: a success flag, a message, and a nested payload of
 * connection strings.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LoginResponse
{
    public bool success;
    public Response response;
    public string msg;

    [System.Serializable]
    public class Response
    {
        public string host;
        public string code;
        public string auth_key;
        public string assets_path;
    }
}
