// Stand-in for Unity's UI Toolkit (Unity is not to be had here): a UIDocument reads its tree from a
// UXML file that the host names (tags VisualElement, Label and Button; attributes name, text and
// style="visibility: hidden"); the host presses buttons with Button.Press.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public class UIDocument : Component
    {
        public string visualTreeAsset;
        VisualElement root;

        public VisualElement rootVisualElement => root ??= Read(XElement.Load(visualTreeAsset));

        static VisualElement Read(XElement element)
        {
            var visualElement = element.Name.LocalName switch
            {
                "Label" => new Label(),
                "Button" => new Button(),
                _ => new VisualElement()
            };
            visualElement.name = (string)element.Attribute("name");
            if (visualElement is TextElement textElement)
                textElement.text = (string)element.Attribute("text") ?? "";
            visualElement.visible = !((string)element.Attribute("style") ?? "").Contains("visibility: hidden");
            foreach (var child in element.Elements())
                visualElement.children.Add(Read(child));
            return visualElement;
        }
    }

    public class VisualElement
    {
        readonly internal List<VisualElement> children = new List<VisualElement>();
        public string name;
        public bool visible = true;
        public bool enabledSelf { get; private set; } = true;

        public void SetEnabled(bool value) => enabledSelf = value;

        /// <summary>This element and all below it, in tree order.</summary>
        public IEnumerable<VisualElement> Descendants() => children.SelectMany(c => c.Descendants()).Prepend(this);

        public T Q<T>(string name) where T : VisualElement =>
            Descendants().OfType<T>().FirstOrDefault(e => e.name == name);
    }

    public class TextElement : VisualElement
    {
        public string text;
    }

    public class Label : TextElement
    {
    }

    public class Button : TextElement
    {
        public Clickable clickable = new Clickable(null);

        /// <summary>Adds to the current Clickable, so a new Clickable drops what was added before.</summary>
        public event Action clicked
        {
            add => clickable.handler += value;
            remove => clickable.handler -= value;
        }

        /// <summary>Runs the Clickable's handlers while the button is enabled.</summary>
        public void Press()
        {
            if (enabledSelf)
                clickable.handler?.Invoke();
        }
    }

    public class Clickable
    {
        internal Action handler;

        public Clickable(Action handler) => this.handler = handler;
    }
}
