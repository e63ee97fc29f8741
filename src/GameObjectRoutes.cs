/*
 * Answers GET or HEAD requests for /object/list.json on the debug server with a JSON array holding
 * the names of all GameObjects in the scene.
 */
using System;
using CUDLR;
using UnityEngine;
using UnityEngine.Networking;

public static class GameObjectRoutes
{
    [Route("^/object/list.json$", "(GET|HEAD)", true)]
    public static void ListGameObjects(RequestContext context)
    {
        string json = "[";
        
        UnityEngine.Object[] gameObjects = GameObject.FindObjectsOfType(typeof(GameObject));

        foreach(UnityEngine.Object gameObject in gameObjects)
        {
            json += String.Format("{0}, ", System.Text.Json.JsonSerializer.Serialize(gameObject.name));
        }

        // Trims the trailing ", " after the last name; with no objects the result is "[]".
        json = json.TrimEnd( ',', ' ' ) + "]";
        
        context.Response.WriteString(json, "application/json");
    }
}
