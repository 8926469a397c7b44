using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Colorful;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>What the screen would show, as text: the answer to the `state` command.</summary>
    public static class ScreenText
    {
        static string F(float v)
        {
            return v.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static string Hex(Color c)
        {
            return "#" + ((int)Math.Round(c.r * 255)).ToString("X2") + ((int)Math.Round(c.g * 255)).ToString("X2") + ((int)Math.Round(c.b * 255)).ToString("X2");
        }

        static string YesNo(bool v)
        {
            return v ? "yes" : "no";
        }

        static string TextOf(Transform parent, string path)
        {
            Transform t = parent == null ? null : parent.Find(path);
            return t == null ? "" : t.GetComponent<Text>().text;
        }

        static bool Active(Transform parent, string path)
        {
            Transform t = parent == null ? null : parent.Find(path);
            return t != null && t.gameObject.activeInHierarchy;
        }

        public static string Describe()
        {
            var sb = new StringBuilder();
            sb.Append("scene ").Append(SceneManager.GetActiveScene().name).Append("  time ").Append(F(Time.realtimeSinceStartup))
              .Append("  timescale ").Append(F(Time.timeScale)).Append('\n');
            GameObject load = GameObject.Find("LoadCanvas");
            if (load != null)
            {
                sb.Append("loading bar ").Append(F(load.transform.Find("Bar/Fill").GetComponent<Image>().fillAmount))
                  .Append("  version ").Append(TextOf(load.transform, "Version")).Append('\n');
            }
            GameObject canvas = GameObject.Find("UICanvas");
            if (canvas != null)
            {
                Transform ui = canvas.transform;
                sb.Append("level ").Append(TextOf(ui, "CurrentLevel")).Append("  next ").Append(TextOf(ui, "NextLevel"))
                  .Append("  score ").Append(TextOf(ui, "CurrentScore")).Append("  best ").Append(TextOf(ui, "BestScore"))
                  .Append("  progress ").Append(F(ui.Find("ProgressBar").GetComponent<Image>().fillAmount))
                  .Append("  bar ").Append(Hex(ui.Find("ProgressBar").GetComponent<Image>().color)).Append('\n');
                var panels = new[] { "Panel_Tutorial", "Panel_Open", "Panel_Fail", "Panel_Success" }.Where(p => Active(ui, p));
                sb.Append("panels ").Append(string.Join(" ", panels)).Append('\n');
                if (Active(ui, "Panel_Open"))
                {
                    Transform open = ui.Find("Panel_Open");
                    sb.Append("open music ").Append(Active(open, "MusicOff") ? "off" : "on");
                    foreach (string effect in new[] { "SaturationButton", "BloomButton", "PixelButton" })
                    {
                        sb.Append("  ").Append(effect.Replace("Button", "").ToLowerInvariant()).Append(' ');
                        if (!Active(open, effect))
                        {
                            sb.Append("hidden");
                        }
                        else if (Active(open, effect + "/Tip"))
                        {
                            sb.Append('"').Append(TextOf(open, effect + "/Tip").Trim()).Append('"');
                        }
                        else
                        {
                            sb.Append(Active(open, effect + "/Check") ? "checked" : "unchecked");
                        }
                    }
                    sb.Append('\n');
                }
                if (Active(ui, "Panel_Fail"))
                {
                    Transform fail = ui.Find("Panel_Fail");
                    sb.Append("fail ").Append(TextOf(fail, "Process")).Append("  countdown ").Append(F(fail.Find("CountDown").GetComponent<Image>().fillAmount))
                      .Append("  new-record ").Append(YesNo(Active(fail, "NewRecord"))).Append("  record ").Append(TextOf(fail, "Record"))
                      .Append("  revive ").Append(YesNo(Active(fail, "ReviveButton"))).Append('\n');
                }
                var popups = ui.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.GetComponent<JumpScore>() != null).Select(t => t.GetComponent<Text>().text);
                sb.Append("popups ").Append(string.Join(" ", popups)).Append('\n');
                if (Active(ui, "Panel_Success"))
                {
                    sb.Append("success ").Append(TextOf(ui, "Panel_Success/Layer/SuccessText")).Append('\n');
                }
            }
            if (Ball.Instance != null)
            {
                DescribeLevel(sb, Ball.Instance);
            }
            GameObject bg = GameObject.Find("BG");
            if (bg != null)
            {
                sb.Append("background clouds ").Append(bg.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf))
                  .Append("  colour ").Append(Hex(GameObject.Find("Background").GetComponent<Image>().color)).Append('\n');
            }
            Camera main = Camera.main;
            if (main != null)
            {
                sb.Append("camera y ").Append(F(main.transform.position.y)).Append("  effects");
                foreach (BaseEffect effect in new BaseEffect[] { main.GetComponent<Pixelate>(), main.GetComponent<RadialBlur>(), main.GetComponent<Vibrance>(), main.GetComponent<FastMobileBloom>() })
                {
                    sb.Append(' ').Append(effect.GetType().Name).Append(effect.enabled ? " on" : " off");
                }
                sb.Append('\n');
            }
            sb.Append("volume sfx ").Append(F(AudioController.GetCategoryVolume("SFX"))).Append("  music ").Append(F(AudioController.GetCategoryVolume("Music"))).Append('\n');
            sb.Append("sounds ").Append(string.Join(" ", AudioController.TakePlayed())).Append('\n');
            var calls = AndroidActivity.current.TakeCalls().GroupBy(c => c).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key);
            sb.Append("android ").Append(string.Join("; ", calls)).Append('\n');
            return sb.ToString();
        }

        static float Angle(Vector3 p)
        {
            return Mathf.Atan2(-p.x, -p.z) * Mathf.Rad2Deg;
        }

        static void DescribeLevel(StringBuilder sb, Ball ball)
        {
            var change = PlatChange.GetInstance();
            Vector3 bp = ball.transform.position;
            sb.Append("ball y ").Append(F(bp.y)).Append("  colour ").Append(Hex(ball.color))
              .Append("  sleeping ").Append(YesNo(ball.GetComponent<Rigidbody>().IsSleeping()))
              .Append("  super ").Append(YesNo(change.isSuper)).Append("  energy ").Append(change.superEnergy).Append('\n');
            GameObject world = GameObject.Find("World");
            if (world == null)
            {
                return;
            }
            sb.Append("tower ").Append(F(world.transform.localEulerAngles.y)).Append('\n');
            var rings = new List<Plat>();
            foreach (Transform child in world.transform)
            {
                Plat plat = child.GetComponent<Plat>();
                if (plat != null && child.gameObject.activeInHierarchy && !plat.isFall && child.position.y < bp.y)
                {
                    rings.Add(plat);
                }
            }
            foreach (Plat plat in rings.OrderByDescending(p => p.transform.position.y))
            {
                sb.Append("ring y ").Append(F(plat.transform.position.y)).Append(':');
                foreach (PlatPart part in plat.parts)
                {
                    if (!part.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    Transform hit = part.transform.GetChild(0);
                    float delta = Mathf.DeltaAngle(Angle(bp), Angle(hit.position));
                    sb.Append(' ').Append(part.isTrigger ? "trigger" : "").Append(Hex(hit.GetComponent<MeshRenderer>().material.color))
                      .Append('@').Append(Mathf.RoundToInt(delta));
                }
                sb.Append('\n');
            }
            var items = world.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.GetComponent<Model_SuperSpeedItem>() != null);
            var falling = world.transform.parent.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.GetComponent<Plat>() != null);
            sb.Append("boost items ").Append(items.Count()).Append("  falling rings ").Append(falling.Count()).Append('\n');
            if (GameObject.Find("PlatOver") != null)
            {
                sb.Append("finish y ").Append(F(GameObject.Find("PlatOver").transform.position.y)).Append('\n');
            }
        }
    }
}
