/*
 * Builds the trace-route screen's View, ViewModel and handler objects, and renders a trace-route
 * model as a FlowDocument. Generate selects a rendering by the model's State: a no-internet
 * message, an error report listing the exception chain, the route listing, or a tracing
 * placeholder. The nested Route, Tracing, Error and Internet classes hold the resource keys their
 * renderers pass to Talritra.Resources, which turns them into text.
 */
using System.Linq;

namespace Brivavel.Most.Settings.TraceRoute
{
    public static class Factory
    {
        /// <summary>
        /// The StateMaker's View is read from Context.View when this runs, so it reflects whatever
        /// view Context holds at that moment.
        /// </summary>
        public static Handlers Handler()
        {
            return
                new Handlers
                {
                    StateMaker = new Handler.StateMaker
                    {
                        View = Context.View
                    }
                };
        }

        /// <summary>
        /// A null model gives a null ViewModel rather than one with no model.
        /// </summary>
        public static ViewModel ViewModel(Background.TraceRoute.Model model = null)
        {
            return ((model == null) ? null : new ViewModel { Model = model });
        }

        /// <summary>
        /// Each call creates a new, empty Model for the View.
        /// </summary>
        public static View View()
        {
            return
                new View
                {
                    Model = new Background.TraceRoute.Model()
                };
        }

        public static System.Windows.Documents.FlowDocument Generate(Background.TraceRoute.Model model)
        {
            System.Windows.Documents.FlowDocument document = null;

            // A null model makes the switched value null, which matches no case and lands in
            // default.
            switch (model?.State)
            {
                case Background.TraceRoute.Model.States.NoInternet:
                    document = Factory.Error.Internet.Generate();
                    break;

                case Background.TraceRoute.Model.States.Error:
                    document = Factory.Error.Generate(model?.Host?.HostName, model?.Error);
                    break;

                // Traced and Tracing share one renderer, so partial and finished routes are laid
                // out the same way.
                case Background.TraceRoute.Model.States.Traced:
                case Background.TraceRoute.Model.States.Tracing:
                    document = Factory.Route.Generate(model);
                    break;

                // Covers any other state and a null model, showing only the tracing message.
                default:
                    document = Factory.Route.Tracing.Generate();
                    break;
            }

            return document;
        }
       
        public static class Route
        {
            public const string HostFormat = "Settings.TraceRoute.Host.Format";
            public const string MirrorFormat = "Settings.TraceRoute.Mirror.Format";
            
            public const string RouteMessage = "Settings.TraceRoute.Route.Message";
            public const string TracingMessage = "Settings.TraceRoute.Tracing.Message";

            /// <summary>
            /// Expects a non-null model, because Route, Information and Files are read without the
            /// null-conditional operator. The output is one paragraph: the host line, the mirror
            /// line, the route line, then optional tip and file sections, each opened by a blank
            /// line.
            /// </summary>
            public static System.Windows.Documents.FlowDocument Generate(Background.TraceRoute.Model model)
            {
                var paragraph = new System.Windows.Documents.Paragraph();

                string text = Talritra.Resources.Format(Factory.Route.HostFormat, model?.Host?.HostName);

                paragraph.Inlines.Add(text);
                paragraph.Inlines.Add(new System.Windows.Documents.LineBreak());

                // The mirror's address list is turned into text by Web.Host.Address.ToString and
                // passed as the second format argument.
                text = Talritra.Resources.Format(Factory.Route.MirrorFormat, model?.Mirror?.HostName, Web.Host.Address.ToString(model?.Mirror?.AddressList));

                paragraph.Inlines.Add(text);
                paragraph.Inlines.Add(new System.Windows.Documents.LineBreak());

                text = Talritra.Resources.Message(Factory.Route.RouteMessage);

                paragraph.Inlines.Add(new System.Windows.Documents.Run(text));

                // An empty or null route leaves the route message with no addresses and no
                // trailing line break.
                if (model.Route != null && model.Route.Length > 0)
                {
                    // Joining with "] [" and adding " [" and "]" brackets every address; two
                    // addresses a and b give " [a] [b]".
                    var route = string.Join("] [", from address in model.Route select address.ToString());

                    paragraph.Inlines.Add(" [" + route + "]");
                    paragraph.Inlines.Add(new System.Windows.Documents.LineBreak());
                }
               
                if (model.Information != null)
                {
                    paragraph.Inlines.Add(new System.Windows.Documents.LineBreak());

                    // Each tip gets its own line.
                    foreach (string tip in model.Information)
                    {
                        paragraph.Inlines.Add(tip);
                        paragraph.Inlines.Add(new System.Windows.Documents.LineBreak());
                    }
                }

                if (model.Files != null)
                {
                    paragraph.Inlines.Add(new System.Windows.Documents.LineBreak());
                   
                    // Each key of Files is printed as a heading, then its lines, then a blank
                    // line.
                    foreach (var entry in model.Files)
                    {
                        paragraph.Inlines.Add(entry.Key);
                        paragraph.Inlines.Add(new System.Windows.Documents.LineBreak());

                        // Lines for a key come from Files.ToStrings, called with that entry's key.
                        foreach (var line in model.Files.ToStrings(entry.Key))
                        {                                
                            paragraph.Inlines.Add(line);
                            paragraph.Inlines.Add(new System.Windows.Documents.LineBreak());
                        }

                        paragraph.Inlines.Add(new System.Windows.Documents.LineBreak());
                    }
                }

                return new System.Windows.Documents.FlowDocument { Blocks = { paragraph } };
            }


            public static class Tracing
            {
                public const string Argument = "/TRACEROUTE";

                public static System.Windows.Documents.FlowDocument Generate()
                {
                    var paragraph = new System.Windows.Documents.Paragraph();

                    string text = Talritra.Resources.Message(Factory.Route.TracingMessage);

                    paragraph.Inlines.Add(text);

                    return new System.Windows.Documents.FlowDocument { Blocks = { paragraph } };
                }
            }
        }

        public static class Error
        {
            public const string Format = "TraceRoute.Error.CannotTrace.Format";

            /// <summary>
            /// The heading paragraph uses the host name. One more paragraph follows for each
            /// exception in the InnerException chain, outermost first: an error with one inner
            /// exception yields three paragraphs. A null error yields only the heading.
            /// </summary>
            public static System.Windows.Documents.FlowDocument Generate(string hostName, System.Exception error)
            {
                string text = Talritra.Resources.Format(Format, hostName);

                var document = new System.Windows.Documents.FlowDocument();
                var paragraph = new System.Windows.Documents.Paragraph();

                paragraph.Inlines.Add(text);

                document.Blocks.Add(paragraph);

                // The loop walks InnerException until null, so the chain's depth sets the
                // paragraph count.
                for (; error != null; error = error.InnerException)
                {
                    paragraph = Generate(error);

                    document.Blocks.Add(paragraph);
                }

                return document;
            }

            /// <summary>
            /// Shows the exception's short type name in brackets before its message, for example
            /// "[IOException] message".
            /// </summary>
            public static System.Windows.Documents.Paragraph Generate(System.Exception error)
            {
                return new System.Windows.Documents.Paragraph
                {
                    Inlines = { "[" + error.GetType().Name + "] " + error.Message }
                };
            }

            public static class Internet
            {
                public const string Message = "Talritra.Error.InternetConnection.Message";

                /// <summary>
                /// Builds a single-paragraph document holding the internet-connection message.
                /// </summary>
                public static System.Windows.Documents.FlowDocument Generate()
                {
                    string text = Talritra.Resources.Message(Factory.Error.Internet.Message);

                    var paragraph = new System.Windows.Documents.Paragraph();
                    var document = new System.Windows.Documents.FlowDocument();

                    paragraph.Inlines.Add(text);
                    document.Blocks.Add(paragraph);

                    return document;
                }
            }
        }
    }
}
