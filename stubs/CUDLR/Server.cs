/*
 * Stand-in for CUDLR's debug server: listens for HTTP on 127.0.0.1 from Start until its object is
 * destroyed, and answers each request by the first static [Route] method (found in the loaded
 * assemblies) whose path and method patterns match it, or 404. Main-thread routes run in Update
 * while the listener thread waits for them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace CUDLR
{
    public class Server : MonoBehaviour
    {
        public int Port = 55055;

        readonly List<(RouteAttribute attribute, Action<RequestContext> call)> routes = new List<(RouteAttribute, Action<RequestContext>)>();
        readonly ConcurrentQueue<Action> mainThreadCalls = new ConcurrentQueue<Action>();
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        HttpListener listener;

        void Start()
        {
            FindRoutes();
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            try
            {
                listener.Start();
            }
            catch (HttpListenerException e)
            {
                Debug.LogError("[CUDLR] cannot listen on port " + Port + ": " + e.Message);
                listener.Close();
                listener = null;
                return;
            }
            Debug.Log("[CUDLR] listening on http://127.0.0.1:" + Port + "/");
            new Thread(Listen) { IsBackground = true, Name = "CUDLR" }.Start(listener);
        }

        void Update()
        {
            while (mainThreadCalls.TryDequeue(out Action call))
                call();
        }

        void OnDestroy()
        {
            stop.Cancel();
            if (listener != null)
                listener.Close();
        }

        void FindRoutes()
        {
            Assembly own = typeof(RouteAttribute).Assembly;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly != own && !assembly.GetReferencedAssemblies().Any(a => a.Name == own.GetName().Name))
                    continue;
                foreach (Type type in assembly.GetTypes())
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        RouteAttribute route = method.GetCustomAttribute<RouteAttribute>();
                        ParameterInfo[] parameters = method.GetParameters();
                        if (route != null && parameters.Length == 1 && parameters[0].ParameterType == typeof(RequestContext))
                            routes.Add((route, (Action<RequestContext>)method.CreateDelegate(typeof(Action<RequestContext>))));
                    }
            }
        }

        void Listen(object state)
        {
            HttpListener http = (HttpListener)state;
            while (true)
            {
                HttpListenerContext request;
                try
                {
                    request = http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(request);
            }
        }

        void Answer(HttpListenerContext http)
        {
            string path = http.Request.Url.AbsolutePath, method = http.Request.HttpMethod;
            RequestContext context = new RequestContext();
            var route = routes.FirstOrDefault(r => r.attribute.Path.IsMatch(path) && r.attribute.Methods.IsMatch(method));
            if (route.attribute == null)
            {
                context.Response.StatusCode = 404;
                context.Response.WriteString("No route for " + method + " " + path, "text/plain");
            }
            else if (route.attribute.RunOnMainThread)
            {
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    mainThreadCalls.Enqueue(() => { Call(route.call, context); done.Set(); });
                    try
                    {
                        done.Wait(stop.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        http.Response.Abort();
                        return;
                    }
                }
            }
            else
                Call(route.call, context);

            try
            {
                byte[] body = Encoding.UTF8.GetBytes(context.Response.Body.ToString());
                http.Response.StatusCode = context.Response.StatusCode;
                http.Response.ContentType = context.Response.ContentType;
                http.Response.ContentLength64 = body.Length;
                if (method != "HEAD")
                    http.Response.OutputStream.Write(body, 0, body.Length);
                http.Response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        static void Call(Action<RequestContext> route, RequestContext context)
        {
            try
            {
                route(context);
            }
            catch (Exception e)
            {
                Debug.LogError("[CUDLR] route failed: " + e);
                context.Response.StatusCode = 500;
            }
        }
    }
}
