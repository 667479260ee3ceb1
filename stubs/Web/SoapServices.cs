// Stand-in for the SOAP 1.1 services the generated clients call: OnionService.asmx (app settings,
// version info, usage and crash logs, popular items), pollservice.asmx (polls and votes) and
// adservice.asmx (an ad service, a plain stand-in). Each operation reads the message its generated
// client sends and answers from the files in the data folder:
//   appsettings.xml        GetAppSettings: the app-settings XML, returned as a string
//   versioninfo.txt        GetVersionInfo: name=value lines (App = the latest app version)
//   operationresponse.xml  the OperationResponse of LogOperationEx, ReportErrorEx, AddPopularItem
//   polls.xml              GetPoll / AddPollVote: SimplePoll elements, votes counted in memory
//   ad.xaml                GetAd: the ad's XAML
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Stubs.Web
{
    internal class SoapServices
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly string _dataFolder;
        private readonly string _logFile;
        private readonly object _lock = new object();
        private readonly List<Tuple<DateTime, XElement>> _popularItems = new List<Tuple<DateTime, XElement>>();
        private XElement _polls;

        public SoapServices(string dataFolder, string logFile)
        {
            _dataFolder = dataFolder;
            _logFile = logFile;
        }

        /// <summary>
        /// Answers a document/literal request: the body's element names the operation, and the
        /// reply is its ...Response element with a ...Result, in the request's XML namespace.
        /// </summary>
        public Response Handle(byte[] body)
        {
            try
            {
                XElement op = XDocument.Parse(Encoding.UTF8.GetString(body)).Root.Element(Soap + "Body").Elements().First();
                string name = op.Name.LocalName;
                object result;
                lock (_lock)
                {
                    result = Invoke(op);
                }
                var reply = new XElement(name + "Response", result == null ? null : new XElement(name + "Result", result));
                return Reply(200, "OK", InNamespace(reply, op.Name.Namespace));
            }
            catch (Exception ex)
            {
                Console.WriteLine("soap fault: {0}", ex.Message);
                var fault = new XElement(Soap + "Fault", new XElement("faultcode", "s:Server"), new XElement("faultstring", ex.Message));
                return Reply(500, "Internal Server Error", fault);
            }
        }

        private static Response Reply(int status, string reason, XElement content)
        {
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", content));
            return Response.Text(status, reason, "text/xml; charset=utf-8", envelope.ToString(SaveOptions.DisableFormatting));
        }

        private object Invoke(XElement op)
        {
            switch (op.Name.LocalName)
            {
                case "GetAppSettings":
                    return File.ReadAllText(DataFile("appsettings.xml"));
                case "GetVersionInfo":
                    return File.ReadAllLines(DataFile("versioninfo.txt"))
                        .Where(l => l.Contains('='))
                        .Select(l => l.Split(new[] { '=' }, 2))
                        .Select(p => new XElement("SimpleNameValuePair", new XAttribute("n", p[0].Trim()), new XAttribute("v", p[1].Trim())));
                case "LogOperation":
                case "ReportError":
                    Record(op);
                    return null;
                case "LogOperationEx":
                case "ReportErrorEx":
                    Record(op);
                    return OperationResponse();
                case "AddPopularItem":
                    Record(op);
                    _popularItems.Add(Tuple.Create(DateTime.Now, Arg(op, "item")));
                    return OperationResponse();
                case "GetPopularItems":
                    // The numItems urls added most often within the last previousDays days.
                    DateTime since = DateTime.Now.AddDays(-int.Parse(Arg(op, "previousDays").Value));
                    return _popularItems
                        .Where(p => p.Item1 >= since)
                        .GroupBy(p => (string)p.Item2.Attribute("u"))
                        .OrderByDescending(g => g.Count())
                        .Take(int.Parse(Arg(op, "numItems").Value))
                        .Select(g => new XElement("SimpleNewsItem", g.Last().Item2.Attributes()));
                case "GetPoll":
                    XElement poll = FindPoll(Arg(op, "id").Value);
                    if (poll == null)
                        throw new ArgumentException("no poll " + Arg(op, "id").Value);
                    return new object[] { poll.Attributes(), poll.Nodes() };
                case "AddPollVote":
                    return AddPollVote(Arg(op, "poll"));
                case "GetAd":
                    return File.ReadAllText(DataFile("ad.xaml"));
                default:
                    throw new ArgumentException("unknown operation " + op.Name);
            }
        }

        private bool AddPollVote(XElement vote)
        {
            XElement poll = FindPoll((string)vote.Attribute("i"));
            if (poll == null)
                return false;
            foreach (XElement chosen in vote.Descendants().Where(e => e.Name.LocalName == "SimplePollItem"))
            {
                XElement item = poll.Descendants("SimplePollItem").FirstOrDefault(e => (string)e.Attribute("i") == (string)chosen.Attribute("i"));
                if (item != null)
                    item.SetAttributeValue("c", ((int?)item.Attribute("c") ?? 0) + 1);
            }
            return true;
        }

        private XElement FindPoll(string id)
        {
            if (_polls == null)
                _polls = XElement.Load(DataFile("polls.xml"));
            return _polls.Elements("SimplePoll").FirstOrDefault(p => (string)p.Attribute("i") == id);
        }

        /// <summary>
        /// The response kept in the data folder; without one, a response that doesn't prompt the user.
        /// </summary>
        private object OperationResponse()
        {
            string file = DataFile("operationresponse.xml");
            return File.Exists(file) ? XElement.Load(file).Nodes() : new XElement("PromptUser", false);
        }

        /// <summary>
        /// Prints the operation with its arguments and appends it to the log file.
        /// </summary>
        private void Record(XElement op)
        {
            string line = string.Format("{0:s} {1} {2}", DateTime.Now, op.Name.LocalName, string.Join(" ", op.Elements().Select(e =>
                e.Name.LocalName + "=" + (e.HasAttributes
                    ? "{" + string.Join(" ", e.Attributes().Where(a => !a.IsNamespaceDeclaration).Select(a => a.Name.LocalName + "=" + a.Value)) + "}"
                    : e.Value))));
            Console.WriteLine(line);
            File.AppendAllText(_logFile, line + Environment.NewLine);
        }

        private static XElement Arg(XElement op, string name)
        {
            return op.Elements().First(e => e.Name.LocalName == name);
        }

        private string DataFile(string name)
        {
            return Path.Combine(_dataFolder, name);
        }

        private static XElement InNamespace(XElement element, XNamespace ns)
        {
            return new XElement(ns + element.Name.LocalName,
                element.Attributes().Where(a => !a.IsNamespaceDeclaration),
                element.Nodes().Select(n => n is XElement ? InNamespace((XElement)n, ns) : n));
        }
    }
}
