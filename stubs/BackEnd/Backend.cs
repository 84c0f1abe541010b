// Stand-in for the game's server SDK (namespace BackEnd): in-process; Initialize answers success in the next frame,
// the server time is this machine's UTC clock.
using System;
using LitJson;
using UnityEngine;

namespace BackEnd
{
    public class BackendReturnObject
    {
        readonly string m_StatusCode, m_ErrorCode, m_Message, m_Json;

        public BackendReturnObject(string statusCode, string errorCode, string message, string json)
        {
            m_StatusCode = statusCode; m_ErrorCode = errorCode; m_Message = message; m_Json = json;
        }

        public bool IsSuccess() => m_StatusCode.StartsWith("2");
        public string GetStatusCode() => m_StatusCode;
        public string GetErrorCode() => m_ErrorCode;
        public string GetMessage() => m_Message;
        public JsonData GetReturnValuetoJSON() => JsonMapper.ToObject(m_Json);
    }

    public static class Backend
    {
        public static readonly BackendUtils Utils = new BackendUtils();

        public static void Initialize(Action<BackendReturnObject> callback)
        {
            int asked = Time.frameCount;
            Action answer = null;
            answer = () =>
            {
                if (Time.frameCount <= asked) return;
                Engine.OnFrame -= answer;
                callback(new BackendReturnObject("200", "", "Success", "{}"));
            };
            Engine.OnFrame += answer;
        }
    }

    public class BackendUtils
    {
        /// <summary>
        /// In this stub the hash is a fixed string, whereas the SDK computes it from the running
        /// app.
        /// </summary>
        public string GetGoogleHash() => "LOCAL-STAND-IN-HASH";

        public BackendReturnObject GetServerTime()
            => new BackendReturnObject("200", "", "Success",
                JsonMapper.ToJson(new { utcTime = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", System.Globalization.CultureInfo.InvariantCulture) }));
    }
}
