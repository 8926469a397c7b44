using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The built player in a child process, driven through its commands.</summary>
    public sealed class PlayerRun : IDisposable
    {
        readonly Process m_Process;
        readonly StringBuilder m_Errors = new StringBuilder();
        readonly StringBuilder m_Heard = new StringBuilder();

        /// <summary>A new prefs file holding the given saved values (key, value, key, value ...).</summary>
        public static string Prefs(params string[] keyValues)
        {
            string path = Path.GetTempFileName();
            var lines = new List<string>();
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                lines.Add(keyValues[i] + "\t" + keyValues[i + 1]);
            }
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>Starts the player and waits until scene "Main" is up.</summary>
        public PlayerRun(string prefs, string options = "--seed 1", float loading = 5)
        {
            var psi = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            psi.ArgumentList.Add(typeof(Player.Program).Assembly.Location);
            psi.ArgumentList.Add("--prefs");
            psi.ArgumentList.Add(prefs);
            foreach (string option in options.Split(' ').Where(o => o.Length > 0))
            {
                psi.ArgumentList.Add(option);
            }
            m_Process = Process.Start(psi);
            m_Process.ErrorDataReceived += (s, e) => { lock (m_Errors) m_Errors.AppendLine(e.Data); };
            m_Process.BeginErrorReadLine();
            if (loading > 0)
            {
                Do("wait " + loading);
            }
        }

        public void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                m_Process.StandardInput.WriteLine(command);
            }
        }

        public State State()
        {
            Do("state");
            var sb = new StringBuilder();
            string line;
            while ((line = m_Process.StandardOutput.ReadLine()) != null)
            {
                sb.Append(line).Append('\n');
                if (line.StartsWith("android"))
                {
                    break;
                }
            }
            Assert.True(line != null, "the player ended: " + sb + m_Errors);
            var state = new State(sb.ToString());
            m_Heard.Append(state.Line("sounds").Substring(6)).Append(' ').Append(state.Line("android").Substring(7)).Append("; ");
            return state;
        }

        /// <summary>Drags the tower by the given degrees (the parts' angles from the ball fall by as much).</summary>
        public void Turn(float degrees)
        {
            string x = (540 + degrees / (360f / 1080 * 1.65f)).ToString(System.Globalization.CultureInfo.InvariantCulture);
            Do("down 540 900", "move " + x + " 900", "up");
        }

        /// <summary>The sounds and Android calls that the states so far have shown.</summary>
        public string Heard
        {
            get { return m_Heard.ToString(); }
        }

        /// <summary>Waits in steps (0.05 s unless given) until the screen shows what is wanted.</summary>
        public State Until(Func<State, bool> done, float seconds = 30, float step = 0.05f)
        {
            State s = State();
            for (float t = 0; !done(s); t += step)
            {
                Assert.True(t < seconds, "not reached in " + seconds + " s:\n" + s);
                Do("wait " + step.ToString(System.Globalization.CultureInfo.InvariantCulture));
                s = State();
            }
            return s;
        }

        /// <summary>
        /// Plays until done: before each ring, turns the part that choose picks under the ball, or,
        /// when it picks none, the widest gap.
        /// </summary>
        public State Play(Func<State, bool> done, Func<Part, bool> choose = null, float seconds = 60)
        {
            float steered = float.NaN;
            return Until(s =>
            {
                Ring next = s.Rings.FirstOrDefault();
                if (!done(s) && next != null && next.Y != steered && s.Line("panels") == "panels ")
                {
                    steered = next.Y;
                    Part part = choose == null ? null : next.Parts.FirstOrDefault(choose);
                    Turn(part != null ? part.Angle : next.Gap());
                }
                return done(s);
            }, seconds);
        }

        /// <summary>Plays until the game is over, steering a part of another colour or a trigger under the ball.</summary>
        public State Die()
        {
            string colour = null;
            return Play(s =>
            {
                colour = s.Get("ball", "colour");
                return s.Line("panels").Contains("Panel_Fail");
            }, p => p.Trigger || (p.Colour != colour && p.Colour != "#FFFFFF" && p.Colour != "#00FFFF"), 120);
        }

        /// <summary>Quits and checks that the player ended cleanly with no exception.</summary>
        public void Dispose()
        {
            Do("quit");
            m_Process.StandardInput.Close();
            m_Process.StandardOutput.ReadToEnd();
            Assert.True(m_Process.WaitForExit(60000), "the player did not end");
            m_Process.WaitForExit();
            Assert.Equal(0, m_Process.ExitCode);
            Assert.DoesNotContain("Exception", m_Errors.ToString());
            m_Process.Dispose();
        }
    }

    /// <summary>One screen as `state` prints it.</summary>
    public sealed class State
    {
        public readonly string Text;

        public State(string text)
        {
            Text = text;
        }

        /// <summary>The line that begins with the given word(s), or "".</summary>
        public string Line(string start)
        {
            return Text.Split('\n').FirstOrDefault(l => l == start || l.StartsWith(start + " ")) ?? "";
        }

        /// <summary>The word after the given word in the line that begins with start.</summary>
        public string Get(string start, string word)
        {
            Match m = Regex.Match(" " + Line(start), " " + Regex.Escape(word) + " (\\S+)");
            return m.Success ? m.Groups[1].Value : null;
        }

        public float Number(string start, string word)
        {
            return float.Parse(Get(start, word).TrimEnd('%'), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The rings below the ball, top first.</summary>
        public List<Ring> Rings
        {
            get { return Text.Split('\n').Where(l => l.StartsWith("ring ")).Select(l => new Ring(l)).ToList(); }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}

    public sealed class Part
    {
        public string Colour;
        public int Angle;
        public bool Trigger;
    }

    /// <summary>A ring line of `state`: its height and its shown parts with their angles from the ball.</summary>
    public sealed class Ring
    {
        public readonly float Y;
        public readonly List<Part> Parts;

        public Ring(string line)
        {
            Y = float.Parse(line.Split(' ', ':')[2], System.Globalization.CultureInfo.InvariantCulture);
            Parts = line.Substring(line.IndexOf(':') + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => new Part
            {
                Colour = p.Split('@')[0].Replace("trigger", ""),
                Angle = int.Parse(p.Split('@')[1]),
                Trigger = p.StartsWith("trigger"),
            }).ToList();
        }

        /// <summary>The angle farthest from every part.</summary>
        public int Gap()
        {
            return Enumerable.Range(-36, 72).Select(i => i * 5).OrderByDescending(a => Parts.Select(p => Math.Abs(((a - p.Angle) % 360 + 540) % 360 - 180)).DefaultIfEmpty(180).Min()).First();
        }
    }
