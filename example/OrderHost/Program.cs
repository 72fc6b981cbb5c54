// The start: plays the MMS host's part for one call of the Quanorio order provider.
//   OrderHost <Operation> [MethodId] [options.xml]
// reads the operation's search options from the XML file, calls that IOrderImpl operation on a
// new QuanorioOrderService, and writes the result as XML to standard output; the provider's log
// goes to standard error.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using MarsFramework.Entities;
using MarsFramework.Interfaces;
using Obvifen.MMS.Entities.Core;
using Obvifen.MMS.Entities.Performance;
using Quanorio;

namespace OrderHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Trace.Listeners.Add(new ConsoleTraceListener(true));
            MethodInfo operation = typeof(IOrderImpl).GetMethod(args[0]);
            Type optionsType = operation.ReturnType.Assembly.GetType(operation.ReturnType.FullName.Replace("SearchResult", "SearchOptions"));

            ImplementationDataObject data = new ImplementationDataObject();
            data.appData = new ApplicationData();
            data.appData.Attributes["MethodId"] = args.Length > 1 ? args[1] : string.Empty;
            data.iEvent = new MMSEvent { EventID = Guid.NewGuid(), TransactionID = Guid.NewGuid(), ClientName = "OrderHost", StartDateTime = DateTime.Now };
            if (args.Length > 2)
            {
                using (Stream options = File.OpenRead(args[2]))
                {
                    data.MethodData = new XmlSerializer(optionsType).Deserialize(options);
                }
            }

            object result;
            using (IOrderImpl service = new QuanorioOrderService())
            {
                result = operation.Invoke(service, new object[] { data });
            }
            new XmlSerializer(operation.ReturnType).Serialize(Console.Out, result);
            Console.WriteLine();
        }
    }
}
