// Stand-in for Rain World's Remix options menu: option interfaces, configurables and the MixedUI elements. Nothing is
// drawn; the host hands in the saved values, as the game reads them from its options file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Menu.Remix.MixedUI;
using UnityEngine;

public abstract class ConfigurableBase
{
    public string key;

    public abstract object BoxedValue { get; }

    public abstract void Reload();
}

public class Configurable<T> : ConfigurableBase
{
    public T Value;
    public readonly T defaultValue;

    public Configurable(string key, T defaultValue)
    {
        this.key = key;
        this.defaultValue = defaultValue;
        Reload();
    }

    public override object BoxedValue => Value;

    // The saved value for this key, else the default.
    public override void Reload()
    {
        Value = MachineConnector.savedValues.TryGetValue(key, out string saved) ? (T)Convert.ChangeType(saved, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
    }
}

public class OptionInterface
{
    public readonly ConfigHolder config = new();
    public OpTab[] Tabs;

    public virtual void Initialize()
    {
    }

    public virtual void Update()
    {
    }

    public virtual string ValidationString()
    {
        return string.Join(" ", config.configurables.Select(c => c.key + ":" + c.BoxedValue));
    }

    public class ConfigHolder
    {
        public readonly List<ConfigurableBase> configurables = new();

        public Configurable<T> Bind<T>(string key, T defaultValue)
        {
            var configurable = new Configurable<T>(key, defaultValue);
            configurables.Add(configurable);
            return configurable;
        }

        public void Reload()
        {
            configurables.ForEach(c => c.Reload());
        }
    }
}

public static class MachineConnector
{
    // Set by the host: the saved option values by key.
    public static readonly Dictionary<string, string> savedValues = new();
    private static readonly Dictionary<string, OptionInterface> registered = new();

    public static void SetRegisteredOI(string modID, OptionInterface oi) => registered[modID] = oi;

    public static OptionInterface GetRegisteredOI(string modID) => registered.TryGetValue(modID, out var oi) ? oi : null;
}

namespace Menu.Remix.MixedUI
{
    public class OpTab
    {
        public OptionInterface owner;
        public string name;
        public Color colorButton = Color.white;
        public readonly List<UIelement> items = new();

        public OpTab(OptionInterface owner, string name = "")
        {
            this.owner = owner;
            this.name = name;
        }

        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }

    public class UIelement
    {
        public Vector2 pos;
        public string description = "";
    }

    public class UIconfig : UIelement
    {
        public ConfigurableBase cfgEntry;
    }

    public class OpLabel : UIelement
    {
        public string text;

        /// <summary>
        /// bigText is ignored in this stub; in Remix it selects the larger font.
        /// </summary>
        public OpLabel(float posX, float posY, string text = "TEXT", bool bigText = false)
        {
            pos = new Vector2(posX, posY);
            this.text = text;
        }

        public OpLabel(Vector2 pos, Vector2 size, string text = "TEXT", FLabelAlignment alignment = FLabelAlignment.Center, bool bigText = false)
        {
            this.pos = pos;
            this.text = text;
        }
    }

    public class OpCheckBox : UIconfig
    {
        public OpCheckBox(Configurable<bool> config, Vector2 pos)
        {
            cfgEntry = config;
            this.pos = pos;
        }
    }

    public class OpTextBox : UIconfig
    {
        /// <summary>
        /// sizeX is ignored here; in Remix it sets the width of the box.
        /// </summary>
        public OpTextBox(ConfigurableBase config, Vector2 pos, float sizeX)
        {
            cfgEntry = config;
            this.pos = pos;
        }
    }
}
