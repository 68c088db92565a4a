using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Runs the start (Player) as its own process with typed commands, its own saves folder and,
    /// when asked, its own data folder made from the shipped one.
    /// </summary>
    public sealed class Start : IDisposable
    {
        public static readonly string Shipped = FindShipped();
        public readonly string Saves = Temp();
        public readonly string Data;

        /// <summary>What the last run wrote to standard error, such as an exception in a script.</summary>
        public string Errors { get; private set; }

        public Start(bool ownData = false)
        {
            if (!ownData) return;
            Data = Path.Combine(Temp(), "data");
            Copy(Path.Combine(Shipped, "Resources"), Path.Combine(Data, "Resources"));
        }

        static string Temp() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"))).FullName;

        static string FindShipped()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj"))) return Path.Combine(dir.FullName, "src");
            throw new DirectoryNotFoundException("src");
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (var dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        public string Resources => Path.Combine(Data, "Resources");

        /// <summary>The folder that holds the data folder.</summary>
        public string Beside => Path.GetDirectoryName(Data);

        public string SaveFile
        {
            get => File.ReadAllText(Path.Combine(Saves, "Profiles.sav"));
            set => File.WriteAllText(Path.Combine(Saves, "Profiles.sav"), value);
        }

        /// <summary>A saved profile "Ann", past the tutorial, with pictures given as "category/name state".</summary>
        public void Profile(params string[] arts)
        {
            string Art(string art)
            {
                string[] parts = art.Split('/', ' ');
                return $"{{\"bestTime\":0,\"category\":\"{parts[0]}\",\"color\":{{\"a\":1,\"b\":1,\"g\":1,\"r\":1}},\"currentTime\":0,\"name\":\"{parts[1]}\",\"state\":\"{parts[2]}\"}}";
            }
            SaveFile = "{\"currentProfile\":0,\"profiles\":[{\"arts\":[" + string.Join(",", System.Linq.Enumerable.Select(arts, Art))
                + "],\"customCursor\":true,\"effectsVolume\":0.5,\"fullScreen\":true,\"initiated\":true,\"musicVolume\":0.5,\"name\":\"Ann\",\"tutorial\":true}]}";
        }

        /// <summary>Writes a picture under Resources from rows of letters, top row first; '.' is transparent.</summary>
        public void Picture(string file, params string[] rows) => Png(Path.Combine(Resources, file), rows);

        public static void Png(string path, params string[] rows)
        {
            var texture = new Texture2D(rows[0].Length, rows.Length);
            var pixels = new Color[rows[0].Length * rows.Length];
            for (int y = 0; y < rows.Length; y++)
                for (int x = 0; x < rows[0].Length; x++)
                    pixels[(rows.Length - 1 - y) * rows[0].Length + x] = Letter(rows[y][x]);
            texture.SetPixels(pixels);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, texture.EncodeToPNG());
        }

        /// <summary>The colour of a letter as `show` prints it.</summary>
        public static string Hex(char c)
        {
            Color32 c32 = Letter(c);
            return $"#{c32.r:X2}{c32.g:X2}{c32.b:X2}FF";
        }

        public static Color Letter(char c) => c == '.' ? new Color(0, 0, 0, 0) : new Color32((byte)(c * 37 % 200 + 20), (byte)(c * 91 % 230), (byte)(c * 53 % 180 + 40), 255);

        /// <summary>Runs the start with these commands, one a line, and returns what it printed.</summary>
        public string Run(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", '"' + Path.Combine(AppContext.BaseDirectory, "Player.dll") + '"')
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            start.Environment["GAME_PERSISTENT_DATA_PATH"] = Saves;
            start.Environment["GAME_DATA_PATH"] = Data ?? Shipped;
            using var process = Process.Start(start);
            var output = process.StandardOutput.ReadToEndAsync();
            var errors = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            if (!process.WaitForExit(120000)) process.Kill();
            Errors = errors.Result;
            return output.Result;
        }

        /// <summary>The commands that reach the title screen and create the first profile.</summary>
        public static readonly string[] FirstProfile = { "wait 8", "type First Profile/Input Ann", "click First Profile/Add" };

        public void Dispose()
        {
            Directory.Delete(Saves, true);
            if (Data != null) Directory.Delete(Path.GetDirectoryName(Data), true);
        }
    }
}
