// Stand-in for the TeamUtility.IO XML saver and loader: the input configurations written to and read from
// XML text (a StringBuilder, a TextReader), in this stand-in's own layout:
// <Input playerOneDefault="..."><InputConfiguration name="..."><AxisConfiguration name="..." type="..." .../></InputConfiguration></Input>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using UnityEngine;

namespace TeamUtility.IO
{
    public interface IInputSaver { void Save(List<InputConfiguration> inputConfigurations, string playerOneDefault); }
    public interface IInputLoader { void Load(out List<InputConfiguration> inputConfigurations, out string playerOneDefault); }

    public class InputSaverXML : IInputSaver
    {
        readonly StringBuilder output;
        public InputSaverXML(StringBuilder output) { this.output = output; }

        public void Save(List<InputConfiguration> inputConfigurations, string playerOneDefault)
        {
            var root = new XElement("Input", new XAttribute("playerOneDefault", playerOneDefault ?? ""),
                inputConfigurations.Select(c => new XElement("InputConfiguration", new XAttribute("name", c.name ?? ""),
                    c.axes.Select(a => new XElement("AxisConfiguration",
                        new XAttribute("name", a.name ?? ""), new XAttribute("type", a.type),
                        new XAttribute("positive", a.positive), new XAttribute("negative", a.negative),
                        new XAttribute("altPositive", a.altPositive), new XAttribute("altNegative", a.altNegative),
                        new XAttribute("axis", a.axis), new XAttribute("joystick", a.joystick),
                        new XAttribute("invert", a.invert), new XAttribute("deadZone", a.deadZone.ToString("R", CultureInfo.InvariantCulture)))))));
            output.Append(new XDocument(root).ToString());
        }
    }

    public class InputLoaderXML : IInputLoader
    {
        readonly TextReader input;
        public InputLoaderXML(TextReader input) { this.input = input; }

        public void Load(out List<InputConfiguration> inputConfigurations, out string playerOneDefault)
        {
            var root = XDocument.Load(input).Root;
            playerOneDefault = (string)root.Attribute("playerOneDefault");
            inputConfigurations = root.Elements("InputConfiguration").Select(c =>
            {
                var config = new InputConfiguration((string)c.Attribute("name"));
                config.axes = c.Elements("AxisConfiguration").Select(a => new AxisConfiguration((string)a.Attribute("name"))
                {
                    type = Parse<InputType>(a, "type"),
                    positive = Parse<KeyCode>(a, "positive"), negative = Parse<KeyCode>(a, "negative"),
                    altPositive = Parse<KeyCode>(a, "altPositive"), altNegative = Parse<KeyCode>(a, "altNegative"),
                    axis = (int?)a.Attribute("axis") ?? 0, joystick = (int?)a.Attribute("joystick") ?? 0,
                    invert = (bool?)a.Attribute("invert") ?? false, deadZone = (float?)a.Attribute("deadZone") ?? 0f,
                }).ToList();
                return config;
            }).ToList();
        }

        static T Parse<T>(XElement e, string attribute) where T : struct
        {
            T value;
            var text = (string)e.Attribute(attribute);
            return text != null && Enum.TryParse(text, out value) ? value : default(T);
        }
    }
}
