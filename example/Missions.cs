// Resources "Missions/<name>": engine scenes are not written, so each mission is a blank placeholder built here.
using System.Linq;
using UnityEngine;

public static class Missions
{
    // mapStrings: the campaigns' missions (0-2), free-flight maps (3), survival maps (4), touch-control training (5)
    public static MAPSTRINGS[] Names() => new[] { Map("Training", 10), Map("Strike", 20), Map("Counter", 20), Map("Free", 6), Map("Survival", 6), Map("TouchTraining", 2) };
    static MAPSTRINGS Map(string prefix, int count) => new MAPSTRINGS { names = Enumerable.Range(1, count).Select(i => prefix + i).ToArray() };

    static Transform Point(GameObject mission, string name, Vector3 position)
    {
        var t = new GameObject(name).transform;
        t.SetParent(mission.transform, false);
        t.position = position;
        return t;
    }

    // a campaign mission or free flight: a preset start, a waypoint a few kilometres ahead, then success
    // (free flight has no campaign reward: it flies on freely); survival: a preset start, wave control and survival
    public static Object Build(string name)
    {
        GameObject go = null;
        Host.Build(() =>
        {
            go = new GameObject(name);
            Mission m = go.AddComponent<Mission>();
            m.skyID = name.Length % 3;
            var preset = new Objective { type = 100, initTrans = Point(go, "start", new Vector3(0, 1000, 0)), initVel = new Vector3(0, 0, 100), throttle = 0.8f, gearState = 1, countdown = 30 };
            if (name.StartsWith("Survival"))
            {
                m.enemyTrans = Enumerable.Range(0, 4).Select(i => Point(go, "enemy" + i, new Vector3(1500 * (i - 1.5f), 1000 + 100 * i, 2500))).ToArray();
                m.survivalWaves = Enumerable.Range(1, 3).Select(n => new SurvivalWave
                {
                    enemyCount = n,
                    planeID = Enumerable.Range(0, n).Select(i => 2 * i + 1).ToArray(),
                    transID = Enumerable.Range(0, n).ToArray(),
                    planeSpec = Enumerable.Repeat(0.3f + 0.1f * n, n).ToArray(),
                    ai_strenth = Enumerable.Repeat(0.5f + 0.1f * n, n).ToArray()
                }).ToArray();
                m.waveRepeat = 1;
                m.objectives = new[] { preset, new Objective { type = 7 }, new Objective { type = 6 } };
            }
            else
            {
                Transform wp = Point(go, "waypoint", new Vector3(0, 1000, 3000));
                wp.tag = "WP";
                m.objectives = new[] { preset, new Objective { type = 0, waypoint = wp, radius = 300, targets = new[] { wp } }, new Objective { type = name.StartsWith("Free") ? 8 : 101 } };
            }
            Host.MarkAsset(go);
        });
        return go;
    }
}
