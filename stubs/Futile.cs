// Stand-in for Futile, the game's sprite library: nothing is rendered; nodes keep what the mod sets on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Futile
{
    public static readonly FAtlasManager atlasManager = new();

    // Set by the host.
    public static Vector3 mousePosition;
}

public class FutileException : Exception
{
    public FutileException(string message) : base(message)
    {
    }
}

public class FAtlasElement
{
    public string name;
}

public class FAtlasManager
{
    private readonly Dictionary<string, FAtlasElement> elements = new() { ["Futile_White"] = new FAtlasElement { name = "Futile_White" } };

    // Reads the element names of a Futile (TexturePacker JSON) atlas .txt; the texture itself is not loaded.
    public void LoadAtlas(string atlasPath)
    {
        string text = File.ReadAllText(AssetManager.ResolveFilePath(atlasPath + ".txt"));
        foreach (Match match in Regex.Matches(text, "\"([^\"]+)\"\\s*:\\s*\\{\\s*\"frame\""))
        {
            elements[match.Groups[1].Value] = new FAtlasElement { name = match.Groups[1].Value };
        }
    }

    public FAtlasElement GetElementWithName(string elementName)
    {
        return elements.TryGetValue(elementName, out var element) ? element : throw new FutileException("Couldn't find element named '" + elementName + "'");
    }
}

public enum FLabelAlignment
{
    Center,
    Left,
    Right
}

public class FShader
{
    public string name;

    public FShader(string name)
    {
        this.name = name;
    }
}

public class FNode
{
    public float x, y, rotation, scaleX = 1f, scaleY = 1f, alpha = 1f;
    public bool isVisible = true;
    public FContainer container;

    public float scale
    {
        get => scaleX;
        set => scaleX = scaleY = value;
    }

    public void SetPosition(Vector2 pos)
    {
        x = pos.x;
        y = pos.y;
    }

    public void RemoveFromContainer()
    {
        container?.RemoveChild(this);
    }
}

public class FContainer : FNode
{
    public readonly List<FNode> children = new();

    public void AddChild(FNode node)
    {
        node.RemoveFromContainer();
        children.Add(node);
        node.container = this;
    }

    /// <summary>
    /// Unlike Futile, where removing a node whose container is another one does nothing, this stub
    /// still removes it from this list and clears its container.
    /// </summary>
    public void RemoveChild(FNode node)
    {
        children.Remove(node);
        node.container = null;
    }
}

public class FFacetElementNode : FNode
{
    public FAtlasElement element;
}

public class FSprite : FFacetElementNode
{
    public float anchorX = 0.5f, anchorY = 0.5f;
    public Color color = Color.white;
    public FShader shader;

    public FSprite(string elementName)
    {
        element = Futile.atlasManager.GetElementWithName(elementName);
    }
}

public class CustomFSprite : FSprite
{
    public Color[] verticeColors = new Color[4];
    public Vector2[] vertices = new Vector2[4];

    public CustomFSprite(string elementName) : base(elementName)
    {
    }

    public void MoveVertice(int vertice, Vector2 newPos)
    {
        vertices[vertice] = newPos;
    }
}

public class FLabel : FNode
{
    public string fontName, text;

    public FLabel(string fontName, string text)
    {
        this.fontName = fontName;
        this.text = text;
    }
}
