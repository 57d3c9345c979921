// Stand-in for the global rank web service (the cross-server boards of RankManager): an http
// server on 127.0.0.1 and the port of its data file (globalrank.json; the updater settings'
// GlobalRankUrl names it). Each posted message is a line of TextProtocal values: 0, the request
// and its arguments. The answer repeats the request, then 1 and the result from the data file's
// boards (rows of uid, score and info strings, in rank order) and keyed values, or 0 when the
// data has none: 5 name first last (one-based ranks) gives the rows' count and the rows of that
// range, 4 name uid the uid's rank, 9 key the key's value, 18 name the board's row count (0 for a
// board the data lacks).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using SysUtils;

public static class GlobalRank
{
    static readonly Dictionary<string, List<string[]>> sBoards = new Dictionary<string, List<string[]>>();
    static readonly Dictionary<string, string> sKeys = new Dictionary<string, string>();

    // Reads the data file beside the program and serves its requests on a thread of its own.
    public static void Start()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "globalrank.json");
        int port;
        try
        {
            port = Load(path);
        }
        catch (Exception e)
        {
            Program.Log("global rank: cannot read " + path + ": " + e.Message);
            return;
        }
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        try
        {
            listener.Start();
        }
        catch (Exception e)
        {
            Program.Log("global rank: cannot listen on 127.0.0.1:" + port + ": " + e.Message);
            return;
        }
        Program.Log("global rank listening on 127.0.0.1:" + port);
        Thread t = new Thread(() => Serve(listener));
        t.IsBackground = true;
        t.Start();
    }

    static int Load(string path)
    {
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }))
        {
            JsonElement root = doc.RootElement;
            foreach (JsonProperty board in root.GetProperty("boards").EnumerateObject())
            {
                List<string[]> rows = new List<string[]>();
                foreach (JsonElement row in board.Value.EnumerateArray())
                    rows.Add(new string[] { row[0].GetString(), row[1].GetString(), row[2].GetString() });
                sBoards[board.Name] = rows;
            }
            foreach (JsonProperty key in root.GetProperty("keys").EnumerateObject())
                sKeys[key.Name] = key.Value.GetString();
            return root.GetProperty("port").GetInt32();
        }
    }

    static void Serve(HttpListener listener)
    {
        while (true)
        {
            HttpListenerContext c = listener.GetContext();
            string body;
            using (StreamReader r = new StreamReader(c.Request.InputStream, Encoding.UTF8))
                body = r.ReadToEnd();
            VarList args = new VarList();
            VarList answer = TextProtocal.DeocdeMessage(body, ref args) && args.GetCount() >= 3 ? Answer(args) : null;
            // The log shows the request and the answer's result and count, rank or value.
            string text = string.Empty;
            for (int i = 0; i < args.GetCount(); i++)
                text += " " + ServerData.FormatValue(args.GetVar(i));
            string reply = string.Empty;
            if (answer == null || !TextProtocal.EncodeMessage(answer, ref reply))
            {
                Program.Log("global rank " + c.Request.Url.AbsolutePath + text + " -> not a request");
                c.Response.StatusCode = 400;
            }
            else
            {
                text += " ->";
                for (int i = args.GetCount(); i < answer.GetCount() && i < args.GetCount() + 2; i++)
                    text += " " + ServerData.FormatValue(answer.GetVar(i));
                Program.Log("global rank " + c.Request.Url.AbsolutePath + text);
                reply += "\r\n";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            c.Response.ContentLength64 = bytes.Length;
            c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            c.Response.Close();
        }
    }

    static VarList Answer(VarList args)
    {
        VarList answer = args.Clone();
        string name = args.GetString(2);
        List<string[]> rows;
        sBoards.TryGetValue(name, out rows);
        switch (args.GetInt(1))
        {
            case 5:
                {
                    if (rows == null || args.GetCount() < 5)
                        break;
                    int first = Math.Max(args.GetInt(3), 1);
                    int last = Math.Min(args.GetInt(4), rows.Count);
                    answer.AddInt(1);
                    answer.AddInt(Math.Max(last - first + 1, 0));
                    for (int i = first; i <= last; i++)
                    {
                        foreach (string cell in rows[i - 1])
                            answer.AddString(cell);
                    }
                    return answer;
                }
            case 4:
                {
                    int index = rows == null || args.GetCount() < 4 ? -1 : rows.FindIndex(r => r[0] == args.GetString(3));
                    if (index < 0)
                        break;
                    answer.AddInt(1);
                    answer.AddInt(index + 1);
                    return answer;
                }
            case 9:
                {
                    string value;
                    if (!sKeys.TryGetValue(name, out value))
                        break;
                    answer.AddInt(1);
                    answer.AddString(value);
                    return answer;
                }
            case 18:
                answer.AddInt(1);
                answer.AddInt(rows == null ? 0 : rows.Count);
                return answer;
            default:
                return null;
        }
        answer.AddInt(0);
        return answer;
    }
}
