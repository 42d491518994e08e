using System;
using System.Reflection;
using GGJ2019.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ2019.Example
{
    /// <summary>
    /// TitleScene and GameScene, made in code with the objects, components and serialized fields
    /// that the scripts expect. Art is left out; a sound is a clip with a name and no data.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene("TitleScene", () => Add<TitleManager>(Obj("TitleManager", 0, 0)));
            Host.RegisterScene("GameScene", BuildGameScene);
        }

        private static void BuildGameScene()
        {
            var camera = Obj("Main Camera", 0, 0);
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            Add<Camera>(camera);
            Add<PixelArtCamera>(camera);

            var ground = Obj("Ground", 0, -7);
            ground.tag = "Block";
            Add<BoxCollider2D>(ground, ("size", new Vector2(24, 1)));

            var player1House = House("Player1House", -8);
            var player2House = House("Player2House", 8);

            var manager = Obj("GameManager", 0, 0);
            var gameManager = Add<GameManager>(manager, ("player1House", player1House), ("player2House", player2House),
                ("startJingle", Sound(manager, "StartJingle")), ("battleBgm", Sound(manager, "BattleBgm")), ("countDownSe", Sound(manager, "CountDown")));

            Player(typeof(Player), "Player1", -4);
            Player(typeof(Player2), "Player2", 4);

            var bombPrefab = Host.Prefab(BombPrefab).GetComponent<TimeBomb>();
            var generator = Obj("BombGenerator", 0, 5);
            Add<BombGenerator>(generator, ("prefab", bombPrefab), ("popSound", Sound(generator, "Pop")));

            Add<GameStartCountDownTextView>(Text("CountDownText"), ("gameManager", gameManager));
            Add<GameTimeTextView>(Text("GameTimeText"), ("gameManager", gameManager));
            Add<PlayerNokoriBlockCountView>(Text("Player1BlockCountText"), ("house", player1House));
            Add<PlayerNokoriBlockCountView>(Text("Player2BlockCountText"), ("house", player2House));

            var result = Obj("ResultManager", 0, 0);
            Add<ResultManager>(result, ("player1WinPanelObject", Panel(result, "Player1WinPanel")),
                ("player2WinPanelObject", Panel(result, "Player2WinPanel")), ("drawPanelObject", Panel(result, "DrawPanel")));

            var testGenerator = Obj("TestBombGenerator", -9, 6.5f);
            Add<BoxCollider2D>(testGenerator, ("isTrigger", true));
            Add<TestBombGenerator>(testGenerator, ("bombPrefab", bombPrefab));
        }

        /// <summary>
        /// A house of blocks standing on the ground: two columns of two and one on top.
        /// </summary>
        private static PlayerHouse House(string name, float x)
        {
            var house = Obj(name, x, -6);
            foreach (var (dx, dy) in new[] { (-0.5f, 0f), (0.5f, 0f), (-0.5f, 1f), (0.5f, 1f), (0f, 2f) })
            {
                var block = Obj("HouseBlock", x + dx, -6 + dy, house.transform);
                block.tag = "Block";
                Add<BoxCollider2D>(block);
                Add<HouseBlock>(block);
            }
            return Add<PlayerHouse>(house);
        }

        private static void Player(Type script, string name, float x)
        {
            var player = Obj(name, x, -6);
            Add<Rigidbody2D>(player);
            Add<BoxCollider2D>(player);
            Add<Animator>(player);
            Obj("LiftPoint", x, -5, player.transform);
            Set(player.AddComponent(script), ("jumpSE", Sound(player, "Jump")), ("nageruSE", Sound(player, "Throw")));
        }

        private static GameObject BombPrefab()
        {
            var explosion = Obj("Explosion", 0, 0);
            Add<ParticleSystem>(explosion, ("reach", 1.5f));

            var bomb = Obj("TimeBomb", 0, 0);
            Add<Rigidbody2D>(bomb);
            Add<BoxCollider2D>(bomb, ("size", new Vector2(0.6f, 0.6f)));
            Add<Animator>(bomb);
            var trigger = Obj("BombTrigger", 0, 0, bomb.transform);
            trigger.tag = "Bomb";
            Add<BoxCollider2D>(trigger, ("isTrigger", true), ("size", new Vector2(1.5f, 1.5f)));
            Add<TimeBomb>(bomb, ("explosionEffect", explosion), ("remainingTime", 3f));
            return bomb;
        }

        private static GameObject Text(string name)
        {
            var text = Obj(name, 0, 0);
            Add<Text>(text);
            return text;
        }

        /// <summary>
        /// A hidden result panel that pauses the game while it shows and plays its jingle.
        /// </summary>
        private static GameObject Panel(GameObject parent, string name)
        {
            var panel = Obj(name, 0, 0, parent.transform);
            panel.SetActive(false);
            Add<PauseBetweenEnablingAndDisabling>(panel);
            Add<BringToFront>(panel);
            Add<ResultSoundEmitter>(panel, ("resultJingle", Sound(panel, name + "Jingle")));
            return panel;
        }

        private static AudioSource Sound(GameObject owner, string clip)
        {
            return Add<AudioSource>(owner, ("clip", new AudioClip { name = clip }));
        }

        private static GameObject Obj(string name, float x, float y, Transform parent = null)
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            go.transform.position = new Vector3(x, y, 0);
            return go;
        }

        private static T Add<T>(GameObject go, params (string, object)[] fields) where T : Component
        {
            return (T)Set(go.AddComponent<T>(), fields);
        }

        /// <summary>
        /// Sets serialized fields, private ones and those of base classes included, as the
        /// inspector would.
        /// </summary>
        private static Component Set(Component component, params (string name, object value)[] fields)
        {
            foreach (var (name, value) in fields)
            {
                FieldInfo field = null;
                for (var type = component.GetType(); field == null; type = type.BaseType)
                {
                    field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }
                field.SetValue(component, value);
            }
            return component;
        }
    }
}
