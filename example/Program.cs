// The host: registers the scenes, starts the first one and runs the frames; then reads typed lines:
//   OBJECT[#K] METHOD [ARG…]   a click: that public method of a script on that object (#K: the K-th newest of that name)
//   type OBJECT TEXT           fills the object's input field (a number also sets its bar's value)
//   wait SECONDS               runs that much game time
// Every line also runs a little game time, so that coroutines and requests go on.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.Load("start");
        Engine.Run(1);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Do(line);
            Engine.Run(0.1);
        }
    }

    public static void Do(string line)
    {
        var w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length < 2) return;
        if (w[0] == "wait")
        {
            Engine.Run(double.Parse(w[1], CultureInfo.InvariantCulture));
            return;
        }
        var name = (w[0] == "type" ? w[1] : w[0]).Split('#');
        var o = Engine.objects.Where(x => x.name == name[0] && x.activeInHierarchy).Reverse().ElementAtOrDefault(name.Length > 1 ? int.Parse(name[1]) - 1 : 0);
        if (o == null)
        {
            Console.WriteLine("no object shown of that name: " + name[0]);
            return;
        }
        if (w[0] == "type")
        {
            var text = w.Length > 2 ? w[2] : "";
            o.GetComponent<InputField>().text = text;
            if (int.TryParse(text, out var value)) o.GetComponent<EnergyBar>().valueCurrent = value;
            return;
        }
        if (!o.GetComponent<Button>().interactable)
        {
            Console.WriteLine(o.name + " is not usable now");
            return;
        }
        var args = w.Length > 2 ? w[2].Split(' ') : new string[0];
        foreach (var s in Engine.Scripts().Where(s => s.gameObject == o))
        {
            var m = s.GetType().GetMethods().FirstOrDefault(x => x.Name == w[1] && x.GetParameters().Length == args.Length);
            if (m == null) continue;
            try
            {
                m.Invoke(s, m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
            }
            catch (Exception e)
            {
                Engine.Report(e.InnerException ?? e);
            }
            return;
        }
        Console.WriteLine("no script on " + o.name + " has " + w[1]);
    }
}
