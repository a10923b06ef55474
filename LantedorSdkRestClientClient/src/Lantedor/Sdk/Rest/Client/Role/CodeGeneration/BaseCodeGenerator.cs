/*
 * Turns reflected RestParameter types and their relation attributes into C# or TypeScript client
 * source, returned as plain text inside a JSON body or as an HTML page. The generation methods
 * append lines to a List<string>. Many method bodies come from named template sections, which the
 * static constructor reads from embedded .txt resources into _codeSections; their {PLACEHOLDER}
 * keys are replaced in list order. GetTypeName maps CLR types to target-language names and, as a
 * side effect, records each RestParameter type it meets in _restParameterInnerClasses.
 * GenerateClass feeds the collected line lists through GenCode, which indents each line by
 * counting braces and brackets and escapes it for HTML when asked.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net;
using Lantedor.Sdk.Rest.Client.Role;
using Lantedor.Sdk.Rest.Client.Role.CodeGeneration;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Reflection;

namespace Lantedor.Sdk.Rest.Client.Role.CodeGeneration
{

    /// <summary>
    /// A derived generator can change naming, key strings, relation paths and GET output through
    /// the protected virtual hooks near the end and the virtual GetTypeName overloads.
    /// GenerateClass resets _tabCount at the start of each call. _restParameterInnerClasses is only
    /// ever added to in this class, so it keeps growing across calls on the same instance.
    /// </summary>
    public class BaseCodeGenerator
    {
        #region Fields

        /// <summary>
        /// Language checks test either TS or CS and treat everything else as the other language. A
        /// value that is neither therefore gets C# output in some branches and TypeScript output in
        /// others.
        /// </summary>
        public const string CS = "cs";
        public const string TS = "ts";

        /// <summary>
        /// Added around the output only when GenerateClass is asked for HTML and has a file header.
        /// It is passed with skipNormalize, so its tags are written unescaped.
        /// </summary>
        public const string HtmlHeader = "<!DOCTYPE html>" +
                                         "<html>" +
                                         "<head>" +
                                         "</head>" +
                                         "<body>";

        public const string HtmlFooter = "</body>" +
                                         "</html>";
        /// <summary>
        /// Current indentation depth in levels, shared by every GenCode call on this instance. It
        /// can go below zero when closers outnumber openers; the indent loop then runs zero times.
        /// </summary>
        protected int _tabCount = 0;
        /// <summary>
        /// Characters that open an indentation level. GenCode counts them anywhere in a line, so
        /// brackets inside string literals or comments move the depth too.
        /// </summary>
        protected List<char> _tabulationStartChar = new()
            {
                '{',
                '[',
            };
        /// <summary>
        /// Closing counterparts of _tabulationStartChar. A line whose closers outnumber its openers
        /// is printed one level shallower.
        /// </summary>
        protected List<char> _tabulationEndChar = new()
            {
                '}',
                ']'
            };

        /// <summary>
        /// Guards _codeSections while templates are parsed. Monitor locks are re-entrant, so
        /// AddCodeResource can call AddCodeContent while it already holds the lock.
        /// </summary>
        static protected object _lock;

        /// <summary>
        /// RestParameter types found by GetTypeName when skipInner is false, keyed by generated
        /// class name. New entries are inserted at index 0, so the most recently found type comes
        /// first. Names are compared case-insensitively, so each name appears once.
        /// </summary>
        protected List<KeyValuePair<string, Type>> _restParameterInnerClasses = new List<KeyValuePair<string, Type>>();
        /// <summary>
        /// Template text keyed by section name, for example "DataRelationGetCS". Lookups ignore
        /// case.
        /// </summary>
        static protected Dictionary<string, string> _codeSections;
        static protected Regex _codeRegex;

        #endregion Fields

        #region Properties

        /// <summary>
        /// When true, GenCode turns every double quote in a TypeScript line into a single quote;
        /// when false, the reverse. The swap covers the whole line, including quotes inside string
        /// contents.
        /// </summary>
        public bool TypescriptSingleQuote { get; set; } = true;
        /// <summary>
        /// Number of spaces, or &amp;nbsp; entities in HTML, per indentation level in TypeScript.
        /// C# always uses 4.
        /// </summary>
        public int TypescriptTabSize { get; set; } = 4;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Runs once, before the type is first used. It loads every embedded resource whose name
        /// contains both "CodeGeneration." and ".txt" and splits each one into template sections.
        /// Any exception is written to the console and ends the loop, including the
        /// ArgumentException raised for a duplicate section name. Later resources then stay
        /// unloaded, and their sections fail afterwards in GenerateFromResourceContent with "was
        /// not found".
        /// </summary>
        static BaseCodeGenerator()
        {
            _lock = new object();
            _codeSections = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            _codeRegex = new Regex("\\/\\*\\[(.*)\\]\\*\\/", RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnoreCase);

            lock (_lock)
            {
                try
                {
                    List<string> resourceNames = new List<string>(Assembly.GetExecutingAssembly().GetManifestResourceNames());
                    IEnumerable<string> codeResources = resourceNames.Where(x => x.Contains("CodeGeneration.") && x.Contains(".txt"));
                    foreach (var resource in codeResources)
                    {
                        StreamReader userHandlerReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resource));
                        var fileContent = userHandlerReader.ReadToEnd();
                        AddCodeResource(fileContent);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Joins prebuilt line lists into one source text in a fixed order and wraps it in an HTTP
        /// 200 response. Null lists are skipped. Each line passes through GenCode, which indents it
        /// from the running brace depth, so the lists together must open and close braces in order.
        /// For example, a header line that opens a namespace needs a footer line that closes it,
        /// because nothing here adds closing braces.
        /// </summary>
        public HttpResponseMessage GenerateClass(
                        bool htmlRequest,
                        string language,
                        bool interfaceOnly,
                        List<string> fileHeader,
                        List<string> classHeader = null,
                        List<string> classFields = null,
                        List<string> classProperties = null,
                        List<string> classInnerClasses = null,
                        List<string> classConstructor = null,
                        List<string> classMethods = null,
                        List<string> fileFooter = null)
        {
            // Each class starts at depth zero, so unbalanced braces from an earlier call cannot
            // shift this output.
            _tabCount = 0;
            var sb = new StringBuilder();

            // The HTML shell needs a non-null fileHeader as well as htmlRequest. With a null
            // header, HTML output is a bare fragment of escaped lines.
            if (htmlRequest && fileHeader != null)
            {
                GenCode(ref sb, HtmlHeader, language, htmlRequest, true);
            }
            fileHeader?.ForEach(x => GenCode(ref sb, x, language, htmlRequest, false));

            // For TypeScript, and for any interface-only output, inner classes are written before
            // the class header, so they sit at file level next to the main type.
            if (language == TS || interfaceOnly)
            {
                classInnerClasses?.ForEach(x => GenCode(ref sb, x, language, htmlRequest, false));
            }

            classHeader?.ForEach(x => GenCode(ref sb, x, language, htmlRequest, false));

            classFields?.ForEach(x => GenCode(ref sb, x, language, htmlRequest, false));

            // Only C# class output emits the inner classes after the header and fields, which
            // places them inside the class body as nested types.
            if (language == CS && !interfaceOnly)
            {
                classInnerClasses?.ForEach(x => GenCode(ref sb, x, language, htmlRequest, false));
            }

            classProperties?.ForEach(x => GenCode(ref sb, x, language, htmlRequest, false));
            classConstructor?.ForEach(x => GenCode(ref sb, x, language, htmlRequest, false));
            classMethods?.ForEach(x => GenCode(ref sb, x, language, htmlRequest, false));

            fileFooter?.ForEach(x => GenCode(ref sb, x, language, htmlRequest, false));

            if (htmlRequest && fileHeader != null)
            {
                GenCode(ref sb, HtmlFooter, language, htmlRequest, true);
            }

            // The status here is always 200. Failures from template lookup or reflection come out
            // as exceptions from the calls above instead.
            var toReturn = new HttpResponseMessage(HttpStatusCode.OK);
            // HTML mode returns the page itself as text/html. Otherwise the code text becomes the
            // single "Code" property of a JSON object, sent as UTF-8 application/json, and
            // JObject.ToString escapes its CRLF line ends.
            if (htmlRequest)
            {
                toReturn.Content = new StringContent(sb.ToString());
                toReturn.Content.Headers.ContentType = new MediaTypeHeaderValue("text/html");
            }
            else
            {
                var obj = new JObject();
                obj.Add("Code", sb.ToString());
                toReturn.Content = new StringContent(obj.ToString(), Encoding.UTF8, "application/json");
            }

            return toReturn;
        }

        /// <summary>
        /// Appends one output line, indented from the brace balance of the trimmed text. A line
        /// with more closers than openers is outdented before it is printed, and a line with more
        /// openers raises the depth for the lines after it. A line that starts with a closer and
        /// ends with an opener, such as "} else {", does both: it prints one level out, and the
        /// depth is restored afterwards. Example: "class A {" at depth 0 prints flush and sets the
        /// depth to 1, then "}" drops it back to 0 before printing.
        /// </summary>
        public void GenCode(ref StringBuilder sb, string code, string language, bool htmlRequest, bool skipNormalize)
        {
            code = code.Trim();
            int tabStart = code.Count(f => isTabStartChar(f));
            int tabEnd = code.Count(f => isTabEndChar(f));
            int difChar = tabStart - tabEnd;

            // Example: "}" gives difChar -1, and "} else {" gives 0 but starts with a closer and
            // ends with an opener, so both lines are outdented.
            if (difChar < 0 || (difChar == 0 && startWith(code, _tabulationEndChar) && endWith(code, _tabulationStartChar)))
            {
                _tabCount--;
            }

            // Empty lines get no indentation, so blank separator lines stay empty; they still get
            // the line break below.
            if (code.Length > 0)
            {
                int tabSize = 4;
                if (language == TS)
                {
                    tabSize = TypescriptTabSize;
                }

                // Indentation is _tabCount × tabSize characters. For example, depth 2 in
                // TypeScript with TypescriptTabSize 4 gives 8 spaces, or 8 "&nbsp;" in HTML.
                for (int i = 0; i < _tabCount * tabSize; i++)
                {
                    if (htmlRequest)
                    {
                        sb.Append("&nbsp;");
                    }
                    else
                    {
                        sb.Append(" ");
                    }
                }
            }

            // The quote swap runs before HTML escaping. With TypescriptSingleQuote off, the double
            // quotes produced here are then escaped as well.
            if (language == TS)
            {
                if (TypescriptSingleQuote)
                {
                    code = code.Replace("\"", "'");
                }
                else
                {
                    code = code.Replace("'", "\"");
                }
            }

            // HTML mode replaces <, >, " and ; with entity forms unless skipNormalize is set,
            // which only the page shell uses. Each line then ends with a break tag instead of
            // CRLF.
            if (htmlRequest)
            {
                if (!skipNormalize)
                {
                    code = code.Replace("<", "&lt");
                    code = code.Replace(">", "&gt");
                    code = code.Replace("\"", "&#34");
                    code = code.Replace(";", "&#59");
                }
                sb.Append(code + "</br>");
            }
            else
            {
                sb.Append(code + "\r\n");
            }

            // Indents after writing, mirroring the outdent above. A "} else {" line therefore nets
            // zero, and the lines after it return to the inner level.
            if (difChar > 0 || (difChar == 0 && startWith(code, _tabulationEndChar) && endWith(code, _tabulationStartChar)))
            {
                _tabCount++;
            }
        }

        /// <summary>
        /// Removes one trailing lowercase 's', for example "Users" → "User" and "Bus" → "Bu". Names
        /// ending in "ss", "ies", "Trails" or "Status" come back unchanged, so "Address" and
        /// "Categories" keep their form. Uppercase is not touched: "USERS" is returned as is.
        /// Because "ss" returns early, TrimEnd removes at most one character.
        /// </summary>
        public string RemovePlural(string className)
        {
            if (className.EndsWith("ss"))
            {
                return className;
            }
            if (className.EndsWith("ies"))
            {
                return className;
            }

            if (className.EndsWith("Trails"))
            {
                return className;
            }

            if ( className.EndsWith("Status"))
            {
                return className;
            }

            return className.TrimEnd('s');
        }

        /// <summary>
        /// Applies the member casing of the target language. TypeScript gets a lowercase first
        /// letter ("UserName" → "userName") and any other language an uppercase one. On the C# path
        /// an empty string throws, because ToUpperFirstChar has no empty check.
        /// </summary>
        public string Normalize(string data, string language)
        {
            if(language == TS)
            {
                return ToLowerFirstChar(data);
            }
            return ToUpperFirstChar(data);

        }
        /// <summary>
        /// Emits a region marker line followed by a blank line, with a blank line before it when
        /// the list does not already end in one. TypeScript gets the marker as a line comment, for
        /// example "// #region Fields". A null or empty regionName adds nothing.
        /// </summary>
        public void AddRegion(List<string> lines, bool begin, string regionName, string language)
        {
            if(!string.IsNullOrEmpty(regionName))
            {
                GenEnterCodeIfMissing(lines, language);

                string newLine = "";
                if(language == TS)
                {
                    newLine += "// ";
                }

                if (begin)
                {
                    newLine += "#region " + regionName;
                }
                else
                {
                    newLine += "#endregion " + regionName;
                }

                lines.Add(newLine);
                lines.Add("");
            }
        }
        /// <summary>
        /// Shortcut that discards every out value. Because it passes skipInner as false, it still
        /// registers RestParameter types as a side effect.
        /// </summary>
        public virtual string GetTypeName(Type classType, string language )
        {
            return GetTypeName(classType, language, false, out _, out _, out _, out _, out _);
        }

        /// <summary>
        /// Maps a CLR type to its name in generated C# or TypeScript. Through out values it also
        /// reports whether the type is a collection, its element and value type names, a
        /// default-value expression and whether it was Nullable&lt;T&gt;. RestParameter subclasses
        /// are handled first and recursively walk their properties and relations, so reachable
        /// parameter types get registered. Otherwise Nullable&lt;T&gt; is unwrapped and the type is
        /// matched against a fixed list per language, with later branches for enums, generics,
        /// classes and finally value types. A null type yields "null".
        /// </summary>
        public virtual string GetTypeName(Type classType, string language, bool skipInner, out bool isArray, out string arraySubType, out string arraySubType2, out string defaultValue, out bool isNullable)
        {
            // These defaults stand in every branch that does not overwrite them; for example, a C#
            // dictionary keeps defaultValue "null".
            isArray = false;
            arraySubType = "";
            arraySubType2 = "";
            defaultValue = "null";
            isNullable = false;


            if (classType == null)
            {
                return "null";
            }

            // The class name is derived from the CLR name: "ApiPostUsersParam" → "PostUsersParam"
            // → "UsersParam" → "Users" → "User". Replace removes every occurrence, not only a
            // prefix, so "Api", "Put", "Post" and "Get" are removed anywhere in the name.
            if (classType.IsSubclassOf(typeof(RestParameter)))
            {
                string className = ToUpperFirstChar(classType.Name.Replace("Api", ""));
                className = className.Replace("Put", "").Replace("Post", "").Replace("Get", "");

                if(className.EndsWith("Param"))
                {
                    className = className.Substring(0, className.Length - "Param".Length);
                }

                className = RemovePlural( className);

                // Registration needs an instantiable type. CreateInstance throws for abstract
                // types or types without a parameterless constructor; that exception is swallowed
                // and the type is not added to _restParameterInnerClasses.
                if (!skipInner)
                {
                    // This RestParameter type was find as a param of a WebApi method
                    try
                    {
                        // Ensure it is a valid instanciable class
                        RestParameter obj = (RestParameter)Activator.CreateInstance(classType);
                        // The duplicate check uses the generated name, case-insensitively. If two
                        // CLR types reduce to the same name, only the first one registered is
                        // kept.
                        if (!_restParameterInnerClasses.Any(x => x.Key.ToLower() == className.ToLower()))
                        {
                            _restParameterInnerClasses.Insert(0, new KeyValuePair<string, Type>(className, classType));
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }

                // Walks the properties so nested parameter types are registered too, whether used
                // directly or as the first generic argument, as in List<AddressParam>; the
                // returned names are not used. These recursive calls always pass skipInner false.
                // A property whose type is the type being processed is skipped, which stops direct
                // self-reference from recursing.
                var props = RestParameter.RestParameterInstancesProperties.FirstOrDefault(x => x.Key == classType).Value;
                if (props != null)
                {
                    foreach (var prop in props)
                    {
                        if (prop.PropertyInfo.PropertyType != classType)
                        {
                            if (prop.PropertyInfo.PropertyType.IsSubclassOf(typeof(RestParameter)))
                            {
                                var subClassName = this.GetTypeName(prop.PropertyInfo.PropertyType, language);
                            }
                            if (prop.PropertyInfo.PropertyType.IsGenericType && prop.PropertyInfo.PropertyType.GenericTypeArguments[0].IsSubclassOf(typeof(RestParameter)))
                            {
                                if (prop.PropertyInfo.PropertyType.GenericTypeArguments[0] != classType)
                                {
                                    var subClassName = this.GetTypeName(prop.PropertyInfo.PropertyType.GenericTypeArguments[0], language);
                                }
                            }
                        }
                    }

                    // Get relations
                    var relations = RestParameter.RestParameterInstancesMethods.FirstOrDefault(x => x.Key == classType).Value;
                    // Body types and GET result types of each relation are resolved for the same
                    // registration side effect. This walk sits inside the props check, so it runs
                    // only when the type also has a properties entry.
                    if (relations != null)
                    {
                        foreach (var relationGroup in relations)
                        {
                            foreach (var relation in relationGroup.Value)
                            {
                                if (relation.Value.Attribute.BodyType != null)
                                {
                                    if (relation.Value.Attribute.BodyType.IsSubclassOf(typeof(RestParameter)))
                                    {
                                        GetTypeName(relation.Value.Attribute.BodyType, language);
                                    }
                                }
                                // Result type, see if it's resource object
                                if (relation.Value.Attribute is GetRelationAttribute resultType)
                                {
                                    if (resultType.ResultType != null)
                                    {
                                        if (resultType.ResultType.IsSubclassOf(typeof(RestParameter)))
                                        {
                                            GetTypeName(resultType.ResultType, language);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Parameter types default to a new instance, for example "new User()". The early
                // return skips the Nullable handling and the language tables below.
                defaultValue =  "new " + className + "()";
                return className;
            }
            // Ordered-field parameters are treated as JObject from here on, so both languages
            // report "FieldObject" for them.
            if (classType.IsSubclassOf(typeof(RestOrderedFieldParam)))
            {
                defaultValue = "new FieldObject()";
                classType = typeof(JObject);
            }

            // Unwrapping first means int? and int share one branch; isNullable then decides
            // whether the C# name gets a "?".
            if (Nullable.GetUnderlyingType(classType) != null)
            {
                isNullable = true;
                classType = Nullable.GetUnderlyingType(classType);
            }

            if (language == CS)
            {

                // String gets an empty defaultValue rather than a literal. Callers that write
                // defaults, such as GenerateFieldObjectPropertyDefault, give strings their own
                // path.
                if (classType == typeof(string))
                {
                    defaultValue = "";
                    return "string";
                }
                else if (classType == typeof(int))
                {
                    defaultValue = "0";
                    return isNullable?"int?":"int";

                }
                else if (classType == typeof(bool))
                {
                    defaultValue = "false";
                    return isNullable ? "bool?" : "bool";
                }
                else if (classType == typeof(byte))
                {
                    defaultValue = "0";
                    return isNullable ? "byte?" : "byte";
                }
                else if (classType == typeof(Guid))
                {
                    defaultValue = "System.Guid.Empty";
                    return isNullable ? "Guid?" : "Guid";
                }
                else if (classType == typeof(double))
                {
                    defaultValue = "0.0";
                    return isNullable ? "double?" : "double";

                }
                else if (classType == typeof(byte[]))
                {
                    defaultValue = "new byte[]()";
                    return "byte[]";
                }
                else if (classType == typeof(JObject))
                {
                    defaultValue = "new FieldObject()";
                    return "FieldObject";
                }
                else if (classType == typeof(DateTime))
                {
                    defaultValue = "DateTime.MinValue";
                    return isNullable ? "DateTime?" : "DateTime";
                }
                else if (classType.IsGenericType)
                {
                    // Remaining generic types are treated as collections. Two type arguments map
                    // to IDictionary<K, V>, and any other count maps to IList<T> of the first
                    // argument. Element names go through GetInterfaceSafeTypeName, so
                    // List<UsersParam> becomes IList<IUser>.
                    isArray = true;
                    arraySubType = GetInterfaceSafeTypeName(classType.GenericTypeArguments[0], language, skipInner);
                    if(classType.GenericTypeArguments.Count()==2)
                    {
                        arraySubType2 = GetInterfaceSafeTypeName(classType.GenericTypeArguments[1], language , skipInner);
                        return "IDictionary<" + arraySubType + ", " + arraySubType2 + ">";
                    }
                    else
                    {
                        defaultValue ="new List<" + arraySubType + ">";
                        return "IList<" + arraySubType + ">";
                    }


                }
                else if (classType.IsEnum || (classType == typeof(string)) || (classType == typeof(Enum)) )
                {
                    // Enums, and System.Enum itself, are carried as strings, with an empty string
                    // literal as default.
                    defaultValue = "\"\"";
                    return "string";
                }
                else if (classType == typeof(System.Net.IPAddress))
                {
                    // IP addresses are carried as strings.
                    defaultValue = "\"\"";
                    return "string";
                }
                else if(classType.IsClass)
                {
                    // Other reference types keep their CLR name with every "Api" removed, and
                    // default to null.
                    defaultValue = "null";
                    return classType.Name.Replace("Api", "");
                }
                // Remaining value types use the last segment of the full type name, for example
                // System.Int64 → "Int64" and System.Decimal → "Decimal". defaultValue stays at
                // "null".
                return classType.ToString().Split('.').Last();
            }
            // Typescript

            {
                // TypeScript branch. The checks run top to bottom, so the specific list types are
                // matched before the general generic case.
                if (classType == typeof(string))
                {
                    defaultValue = "''";
                    return "string";
                }
                if (classType == typeof(Guid))
                {
                    defaultValue = "Guid.EMPTY";
                    return "Guid";
                }
                else if (classType == typeof(List<string>)||  classType == typeof(List<System.Net.IPAddress>))
                {
                    // Lists of strings and lists of IP addresses both become
                    // ObservableCollection<string>.
                    defaultValue = "new ObservableCollection<string>()";
                    isArray = true;
                    arraySubType = "string";
                    return "ObservableCollection<string>";
                }
                else if (classType == typeof(List<Guid>))
                {
                    defaultValue = "new ObservableCollection<Guid>()";
                    isArray = true;
                    arraySubType = "Guid";
                    return "ObservableCollection<Guid>";
                }
                else if (classType == typeof(List<object>))
                {
                    defaultValue = "new ObservableCollection<any>()";
                    isArray = true;
                    arraySubType = "any";
                    return "ObservableCollection<any>";
                }
                else if (classType == typeof(int?))
                {
                    defaultValue = "0";
                    return "number";
                }
                else if (classType == typeof(bool?))
                {
                    defaultValue = "false";
                    return "boolean";
                }
                else if (classType == typeof(bool))
                {
                    defaultValue = "false";
                    return "boolean";
                }
                else if (classType == typeof(byte[]))
                {
                    // Byte arrays are typed as string, with '' as default.
                    defaultValue = "''";
                    return "string";
                }
                else if (classType == typeof(JObject))
                {
                    defaultValue = "new FieldObject()";
                    return "FieldObject";
                }
                else if (classType == typeof(JArray))
                {
                    isArray = true;
                    arraySubType = "any";
                    defaultValue = "new ObservableCollection<any>()";
                    return "ObservableCollection<any>";
                }
                else if (classType == typeof(DateTime))
                {
                    // DateTime maps to Date, and its default new Date() holds the time the
                    // generated object is created.
                    defaultValue = "new Date()";
                    return "Date";
                }
                else if (classType == typeof(System.Net.IPAddress))
                {
                    defaultValue = "''";
                    return "string";
                }
                else if (classType.IsGenericType)
                {
                    // Two type arguments give Map<K, V> with a matching new Map default, for
                    // example Dictionary<string, int> → Map<string, number>. Otherwise the result
                    // is ObservableCollection<T> of the first argument. Unlike the C# branch,
                    // skipInner is not passed on, so element types are registered.
                    isArray = true;
                    arraySubType = GetInterfaceSafeTypeName(classType.GenericTypeArguments[0], language);
                    if (classType.GetGenericArguments().Length == 2)
                    {
                        arraySubType2 = GetInterfaceSafeTypeName(classType.GenericTypeArguments[1], language);
                        defaultValue = "new Map<" + arraySubType + ", " + arraySubType2 + ">()";
                        return "Map<" + arraySubType + ", " + arraySubType2 + ">";
                    }
                    else
                    {
                        defaultValue = "new ObservableCollection<" + arraySubType + ">()";
                        return "ObservableCollection<" + arraySubType + ">";
                    }
                }
                else if (classType.IsEnum || (classType == typeof(string)) || (classType == typeof(Guid)) || (classType == typeof(Enum)) )
                {
                    // Enums become strings with '' as default.
                    defaultValue = "''";
                    return "string";
                }
                else if (classType == typeof(System.Object))
                {
                    // Plain object maps to any, with null as default.
                    defaultValue = "null";
                    return "any";
                }
                else if (classType.IsClass)
                {
                    // Other classes keep the CLR name with "Api" removed. defaultValue stays
                    // "null".
                    return classType.Name.Replace("Api", "");
                }
                else if (classType.IsInterface)
                {
                    // Interfaces keep their CLR name unchanged.
                    defaultValue = "null";
                    return classType.Name;
                }
                // Numeric value types have no branch of their own. int, long, double and any other
                // value type not matched above end here as "number" with default "0".
                defaultValue = "0";
                return "number";
            }
        }



        /// <summary>
        /// Returns the name used in signatures that accept any implementation. RestParameter
        /// subclasses, JObject and FieldObject subclasses get an "I" prefix, for example UsersParam
        /// → "IUser" and JObject → "IFieldObject"; other types keep the GetTypeName result.
        /// skipInner is passed on, so when it is true the top-level type itself is not registered.
        /// A null type gives "null".
        /// </summary>
        public string GetInterfaceSafeTypeName(Type classType, string language, bool skipInner = false)
        {
            string typeName = GetTypeName(classType, language, skipInner, out _, out _, out _, out _, out _);

            if (classType != null)
            {
                if (classType.IsSubclassOf(typeof(RestParameter)) || (classType == typeof(JObject)) || classType.IsSubclassOf(typeof(Helpers.FieldObject)))
                {
                    typeName = "I" + typeName;
                }
            }

            return typeName;
        }




        /// <summary>
        /// Emits a plain property declaration rather than a field-backed accessor. In C#,
        /// collections get List&lt;&gt; or Dictionary&lt;&gt; with a protected setter and an
        /// initializer unless interfaceOnly. Enums become string with a trailing comment naming the
        /// enum, field objects use the I-prefixed type, and forceNullable appends "?". In
        /// TypeScript the line is a class field with an initializer or an interface member with a
        /// type; forceNullable and field objects give "name: Type | undefined;".
        /// </summary>
        public void GenerateProperty(List<string> lines, Type propType, string propName, string language, bool interfaceOnly, bool forceNullable)
        {
            // declType is also used for TypeScript, so class fields there start with "public ".
            var declType = interfaceOnly ? "" : "public ";
            propName = Normalize(propName, language);

            string finalPropTypeName = GetTypeName(propType, language, false, out _, out string arraySubType, out string arraySubType2, out string defaultValue, out bool isNullableDef);

            if (language == CS)
            {
                if (propType.IsGenericType)
                {
                    // A generic type with one type argument is declared as a list; any other count
                    // uses the first two arguments as key and value types.
                    if(propType.GenericTypeArguments.Count() == 1)
                    {
                        string subType = GetInterfaceSafeTypeName(propType.GenericTypeArguments[0], language);
                        if (!interfaceOnly)
                        {
                            lines.Add(declType + "List<" + subType + "> " + propName + " { get; protected set; } = new List<" + subType + ">();");
                        }
                        else
                        {
                            lines.Add(declType + "List<" + subType + "> " + propName + " { get; }");
                        }
                    }
                    else
                    {
                        string subKeyType = GetInterfaceSafeTypeName(propType.GenericTypeArguments[0], language);
                        string subValueType = GetInterfaceSafeTypeName(propType.GenericTypeArguments[1], language);
                        if (!interfaceOnly)
                        {
                            lines.Add(declType + "Dictionary<" + subKeyType + "," + subValueType + "> " + propName + " { get; protected set; } = new Dictionary<" + subKeyType + "," + subValueType + ">();");
                        }
                        else
                        {
                            lines.Add(declType + "Dictionary<" + subKeyType + "," + subValueType + "> " + propName + " { get; }");
                        }
                    }
                }
                else if(propType == typeof(string))
                {
                    lines.Add(declType + "string " + propName + " { get; set; }");
                }
                else if (propType.BaseType == typeof(Enum))
                {
                    lines.Add(declType + "string " + propName + " { get; set; } // " + propType.Name);
                }
                else if(IsFieldObject(propType))
                {
                    lines.Add(declType + "I" + finalPropTypeName  + " " + propName + " { get; set; }");
                }
                else
                {
                    if(forceNullable)
                    {
                        lines.Add(declType + finalPropTypeName + "? " + propName + " { get; set; }");

                    }
                    else
                    {
                        lines.Add(declType + finalPropTypeName + " " + propName + " { get; set; }");
                    }
                }
            }
            else
            {
                // Avoids a member whose name equals its type name. For example, a property
                // "String" normalizes to "string", matches type string, and becomes "stringValue".
                if(finalPropTypeName == propName)
                {
                    propName += "Value";
                }

                // TypeScript collections use Set<T>, with GuidSet for Guid elements, and Map<K,V>
                // for other generics. Set elements are named through GetTypeName and are not
                // I-prefixed, while Map keys and values are.
                if (propType.IsGenericType)
                {
                    if (propType.GenericTypeArguments.Count() == 1)
                    {
                        string subType = GetTypeName(propType.GenericTypeArguments[0], language);
                        if (subType != "Guid")
                        {
                            if (!interfaceOnly)
                            {
                                lines.Add(declType + propName + " = new Set<" + subType + ">();");
                            }
                            else
                            {
                                lines.Add(declType + propName + ": Set<" + subType + ">;");
                            }
                        }
                        else
                        {
                            if (!interfaceOnly)
                            {
                                lines.Add(declType + propName + " = new GuidSet();");
                            }
                            else
                            {
                                lines.Add(declType + propName + ": GuidSet;");
                            }
                        }


                    }
                    else
                    {
                        string subKeyType = GetInterfaceSafeTypeName(propType.GenericTypeArguments[0], language);
                        string subValueType = GetInterfaceSafeTypeName(propType.GenericTypeArguments[1], language);
                        if (!interfaceOnly)
                        {
                            lines.Add(declType + propName + " = new Map<" + subKeyType + "," + subValueType + ">();");
                        }
                        else
                        {
                            lines.Add(declType + propName + ":  Map<" + subKeyType + "," + subValueType + ">;");
                        }
                    }
                }
                else if (propType.BaseType == typeof(Enum))
                {
                    // Enums are strings: an optional member with forceNullable, otherwise an empty
                    // string initializer whose quote style follows TypescriptSingleQuote.
                    if(forceNullable)
                    {
                        lines.Add(declType + propName + ": string | undefined; // " + propType.Name);
                    }
                    else 
                    {
                        if (!interfaceOnly)
                        {
                            if (TypescriptSingleQuote)
                            {
                                lines.Add(declType + propName + " = ''; // " + propType.Name);
                            }
                            else
                            {
                                lines.Add(declType + propName + " = \"\"; // " + propType.Name);
                            }
                        }
                        else
                        {
                            lines.Add(declType + propName + ": string; // " + propType.Name);
                        }
                    }
                }
                else if (IsFieldObject(propType))
                {
                    lines.Add(declType + propName + ": " + finalPropTypeName + " | undefined;");
                }
                else
                {
                    if (forceNullable)
                    {
                        lines.Add(declType + propName + ": " + finalPropTypeName + " | undefined;");
                    }
                    else
                    {
                        // Class fields are initialized from GetTypeName's default, for example
                        // "public count = 0;" for an int or "public createdAt = new Date();" for a
                        // DateTime. An empty default becomes an empty string literal.
                        if (!interfaceOnly)
                        {
                            string defaultPropValue = defaultValue.ToString();
                            if (string.IsNullOrEmpty(defaultPropValue))
                            {
                                if (TypescriptSingleQuote)
                                {
                                    defaultPropValue = "''";
                                }
                                else
                                {
                                    defaultPropValue = "\"\"";
                                }
                            }

                            lines.Add(declType + propName + " = " + defaultPropValue + ";");
                        }
                        else
                        {
                            lines.Add(declType + propName + ": " + finalPropTypeName + ";");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the interface member for a field-backed property. C# gives "Type Name { get; set;
        /// }" with only the requested accessors. TypeScript gives "name: Type;" for get and set,
        /// "readonly name: Type;" for get only, and no line for set only. Nullable&lt;T&gt; types
        /// add "| null" in TypeScript, and field-object types are I-prefixed.
        /// </summary>
        public void GenerateFieldObjectPropertyInterface(List<string> lines, Type propType, string propName, string language, bool get, bool set)
        {
            string propTypeName = GetTypeName(propType, language);

            // The collision check uses the normalized name but appends "Value" to the original.
            // For example, a C# property "Guid" of type Guid becomes "GuidValue".
            if(propTypeName == Normalize(propName, language))
            {
                propName += "Value";
            }

            if (IsFieldObject(propType))
            {
                propTypeName = "I" + propTypeName;
            }

            if (language == CS)
            {
                var sb = new StringBuilder();
                sb.Append(propTypeName + " " + propName + " {");

                if (get)
                {
                    sb.Append(" get;");
                }
                if (set)
                {
                    sb.Append(" set;");
                }
                sb.Append(" }");
                lines.Add(sb.ToString());
            }
            else
            {
                if (get && set)
                {
                    if (Nullable.GetUnderlyingType(propType) != null)
                    {
                        lines.Add(ToLowerFirstChar(propName) + ": " + propTypeName + " | null;");
                    }
                    else
                    {
                        lines.Add(ToLowerFirstChar(propName) + ": " + propTypeName + ";");
                    }
                }
                else if (get)
                {
                    if (Nullable.GetUnderlyingType(propType) != null)
                    {
                        lines.Add("readonly " + ToLowerFirstChar(propName) + ": " + propTypeName + " | null;");
                    }
                    else
                    {
                        lines.Add("readonly " + ToLowerFirstChar(propName) + ": " + propTypeName + ";");
                    }
                }
            }
        }

        /// <summary>
        /// Writes a property whose value is held in the FieldObject's field store. C# properties
        /// get a [Field("name")] attribute when generateFieldAttribute is set and call
        /// GetField…/SetField… without a name argument. TypeScript accessors pass the key from
        /// GeneratePropNameString plus any extraTSGetParameters. The helper depends on the kind of
        /// value: Guid, Date, array, dictionary, nested field object, nullable and plain values
        /// each use their own call. The get flag only matters for TypeScript; C# always emits a
        /// getter.
        /// </summary>
        public void GenerateFieldObjectProperty(List<string> lines, Type ownerType, Type propType, string propName, string language, bool get, bool set, bool generateFieldAttribute, string extraTSGetParameters)
        {
            var propTypeName = GetTypeName(propType, language, false, out bool isArray, out string arraySubType, out string arraySubType2, out _, out bool isNullable);
            var alternatePropName = propName;

            // alternatePropName changes only the member name; the field key stays propName. For
            // example, a C# Guid property "Guid" becomes member GuidValue with [Field("Guid")].
            if (propTypeName == Normalize(propName, language))
            {
                alternatePropName += "Value";
            }

            if (language == CS)
            {
                if (generateFieldAttribute)
                {
                    lines.Add("[Field(\"" + propName + "\")]");
                }

                // byte[] values are stored as base64 text. The getter decodes GetField()'s string,
                // and the setter below encodes before SetField. This getter opens and closes its
                // own braces, and the property's closing brace is added last.
                if (propTypeName == "byte[]")
                {
                    lines.Add("public " + propTypeName + " " + alternatePropName);
                    lines.Add("{");
                    lines.Add("get");
                    lines.Add("{");
                    lines.Add("var output = GetField();");
                    lines.Add("return Convert.FromBase64String(output);");
                    lines.Add("}");
                }
                else if (propTypeName != "string")
                {
                    // Collections choose array or dictionary helpers by type-argument count. When
                    // the element, or the dictionary value, is a field object, the helper also
                    // receives the concrete and the interface type, for example
                    // GetFieldObjectArray<User, IUser>().
                    if (isArray)
                    {
                        lines.Add("public " + propTypeName + " " + alternatePropName);
                        lines.Add("{");

                        if (propType.GetGenericArguments().Count() == 1)
                        {
                            if (IsFieldObject(propType.GetGenericArguments()[0]))
                            {
                                var fieldObjectType = GetTypeName(propType.GetGenericArguments()[0], language);
                                lines.Add("get { return GetFieldObjectArray<" + fieldObjectType + ", " + arraySubType + ">(); }");
                            }
                            else
                            {
                                lines.Add("get { return GetFieldArray<" + arraySubType + ">(); }");
                            }
                        }
                        else
                        {
                            if (IsFieldObject(propType.GetGenericArguments()[1]))
                            {
                                var fieldObjectType = GetTypeName(propType.GetGenericArguments()[1], language);
                                lines.Add("get { return GetFieldObjectDictionary<" + arraySubType + ", " + fieldObjectType + ", " + arraySubType2 + ">(); }");
                            }
                            else
                            {
                                lines.Add("get { return GetFieldDictionary<" + arraySubType + ", " + arraySubType2 + ">(); }");
                            }
                        }
                    }
                    else if (IsFieldObject(propType))
                    {
                        // Nested field objects are exposed as their interface type and read with
                        // GetFieldObject<Concrete, Interface>().
                        lines.Add("public I" + propTypeName + " " + alternatePropName);
                        lines.Add("{");
                        lines.Add("get { return GetFieldObject<" + propTypeName + ", I" + propTypeName + ">(); }");
                    }
                    else
                    {
                        lines.Add("public " +  propTypeName + " " + alternatePropName);
                        lines.Add("{");
                        lines.Add("get { return GetField<" + propTypeName + ">(); }");
                    }
                }
                else
                {
                    // Strings use the untyped GetField() and SetField(value) helpers.
                    lines.Add("public " + propTypeName + " " + alternatePropName);
                    lines.Add("{");
                    if (isArray)
                    {
                        lines.Add("get { return GetFieldArray(); }");
                    }
                    else
                    {
                        lines.Add("get { return GetField(); }");
                    }
                }

                // The setter uses the same helper family as the getter. With set false, the
                // property is read-only.
                if (set)
                {
                    if (propTypeName == "byte[]")
                    {
                        lines.Add("set");
                        lines.Add("{");
                        lines.Add("string output = Convert.ToBase64String(value);");
                        lines.Add("SetField(output);");
                        lines.Add("}");
                    }
                    else if (propTypeName != "string")
                    {
                        if (isArray)
                        {
                            if (propType.GetGenericArguments().Count() == 1)
                            {
                                lines.Add("set { SetFieldArray(value); }");
                            }
                            else
                            {
                                lines.Add("set { SetFieldDictionary(value); }");
                            }
                        }
                        else if (IsFieldObject(propType))
                        {
                            lines.Add("set { SetFieldObject(value); }");
                        }
                        else
                        {
                            lines.Add("set { SetField(value); }");
                        }
                    }
                    else
                    {
                        lines.Add("set { SetField(value); }");
                    }
                }
                // Closes the property block opened after the declaration line.
                lines.Add("}");

            }
            else
            {

                // The TypeScript field key comes from GeneratePropNameString, which by default
                // quotes the raw name, for example 'Count'. It is virtual, so a derived generator
                // can build the key from ownerType.
                string propNameString = GeneratePropNameString(ownerType, propName);

                lines.Add("// " + propName);
                if (get)
                {
                    if (isArray)
                    {
                        lines.Add("public get " + ToLowerFirstChar(alternatePropName) + "(): " + propTypeName + " {");
                        var subtype = GetTypeName(propType.GenericTypeArguments[0], language);

                        if (propType.GetGenericArguments().Count() == 1)
                        {
                            // Simple array
                            if (IsFieldObject(propType.GetGenericArguments()[0]))
                            {
                                lines.Add("return this.getFieldObjectArray<" + subtype + ", I" + subtype + ">(" + subtype + ", " + propNameString + extraTSGetParameters + ");");
                            }
                            else
                            {
                                if (propTypeName == "ObservableCollection<Guid>")
                                {
                                    lines.Add("return this.getFieldArrayGuid(" + propNameString + extraTSGetParameters + ");");
                                }
                                else
                                {
                                    lines.Add("return this.getFieldArray<" + subtype + ">(" + propNameString + extraTSGetParameters + ");");
                                }
                            }
                        }
                        else
                        {
                            // Dictionary
                            var keyType = subtype;
                            subtype = GetTypeName(propType.GenericTypeArguments[1], language);

                            // Dictionary getters receive the key type name as an extra string
                            // argument in third position. Without extra parameters, the second
                            // slot is filled with undefined; for example, a Map<string, number>
                            // property "scores" gives getFieldDictionary('scores', undefined,
                            // "string"). GenCode later swaps these quotes when
                            // TypescriptSingleQuote is on.
                            string extraParameters;
                            if (string.IsNullOrEmpty(extraTSGetParameters))
                            {
                                extraParameters = ", undefined, \"" + keyType + "\"";
                            }
                            else
                            {
                                extraParameters = extraTSGetParameters + ", \"" + keyType + "\"";
                            }
                            if (IsFieldObject(propType.GetGenericArguments()[1]))
                                lines.Add("return this.getFieldObjectDictionary<" + keyType + ", " + subtype + ", I" + subtype + ">(" + subtype + ", " + propNameString + extraParameters + ");");
                            else
                                lines.Add("return this.getFieldDictionary(" + propNameString + extraParameters + ");");
                        }
                    }
                    else if (IsFieldObject(propType))
                    {
                        lines.Add("public get " + ToLowerFirstChar(alternatePropName) + "(): I" + propTypeName + " {");
                        lines.Add("return this.getFieldObject<" + propTypeName + ", I" + propTypeName + ">(" + propTypeName + ", " + propNameString + extraTSGetParameters + ");");
                    }
                    else
                    {
                        // Nullable<T> values widen the getter type with "| null" and use the
                        // getNullable… helpers.
                        if (isNullable)
                        {
                            lines.Add("public get " + ToLowerFirstChar(alternatePropName) + "(): " + propTypeName + " | null {");

                        }
                        else
                        {
                            lines.Add("public get " + ToLowerFirstChar(alternatePropName) + "(): " + propTypeName + " {");

                        }
                        // Guid and Date values use their own getter helpers; every other type goes
                        // through the generic getField<T> or getNullableField<T>.
                        if (propTypeName == "Guid")
                        {
                            if (isNullable)
                            {
                                lines.Add("return this.getNullableFieldGuid(" + propNameString + extraTSGetParameters + ");");
                            }
                            else
                            {
                                lines.Add("return this.getFieldGuid(" + propNameString + extraTSGetParameters + ");");

                            }
                        }
                        else if (propTypeName == "Date")
                        {
                            if (isNullable)
                            {
                                lines.Add("return this.getNullableFieldDate(" + propNameString + extraTSGetParameters + ");");

                            }
                            else
                            {
                                lines.Add("return this.getFieldDate(" + propNameString + extraTSGetParameters + ");");

                            }
                        }
                        else
                        {
                            if (isNullable)
                            {
                                lines.Add("return this.getNullableField<" + propTypeName + ">(" + propNameString + extraTSGetParameters + ");");
                            }
                            else
                            {
                                lines.Add("return this.getField<" + propTypeName + ">(" + propNameString + extraTSGetParameters + ");");
                            }
                        }
                    }
                    lines.Add("}");
                }
                // The TypeScript setter follows the getter's choice of helper, and nested field
                // objects are accepted as their interface type.
                if (set)
                {
                    if (isArray)
                    {
                        lines.Add("public set " + ToLowerFirstChar(alternatePropName) + "(value: " + propTypeName + ") {");
                        if (propType.GetGenericArguments().Count() == 1)
                        {
                            // Simple array
                            if (IsFieldObject(propType.GetGenericArguments()[0]))
                            {
                                lines.Add("this.setFieldObjectArray(" + propNameString + ", value);");
                            }
                            else
                            {
                                if (propTypeName == "ObservableCollection<Guid>")
                                {
                                    lines.Add("this.setFieldArrayGuid(" + propNameString + ", value);");
                                }
                                else
                                {
                                    var subtype = GetTypeName(propType.GenericTypeArguments[0], language);
                                    lines.Add("this.setFieldArray<" + subtype + ">(" + propNameString + ", value);");
                                }
                            }
                        }
                        else
                        {
                            // Dictionary
                            if (IsFieldObject(propType.GetGenericArguments()[1]))
                                lines.Add("this.setFieldObjectDictionary(" + propNameString + ", value);");
                            else
                                lines.Add("this.setFieldDictionary(" + propNameString + ", value);");
                        }
                    }
                    else if (propTypeName == "Guid")
                    {
                        if (isNullable)
                        {
                            lines.Add("public set " + ToLowerFirstChar(alternatePropName) + "(value: " + propTypeName + " | null) {");
                            lines.Add("this.setNullableFieldGuid(" + propNameString + ", value);");
                        }
                        else
                        {
                            lines.Add("public set " + ToLowerFirstChar(alternatePropName) + "(value: " + propTypeName + ") {");
                            lines.Add("this.setFieldGuid(" + propNameString + ", value);");
                        }
                    }
                    else if (propTypeName == "Date")
                    {
                        if (isNullable)
                        {
                            lines.Add("public set " + ToLowerFirstChar(alternatePropName) + "(value: " + propTypeName + " | null) {");
                            lines.Add("this.setNullableFieldDate(" + propNameString + ", value);");
                        }
                        else
                        {
                            lines.Add("public set " + ToLowerFirstChar(alternatePropName) + "(value: " + propTypeName + ") {");
                            lines.Add("this.setFieldDate(" + propNameString + ", value);");
                        }
                    }
                    else if (IsFieldObject(propType))
                    {
                        lines.Add("public set " + ToLowerFirstChar(alternatePropName) + "(value: I" + propTypeName + ") {");
                        lines.Add("this.setFieldObject<I" + propTypeName + ">(" + propNameString + ", value);");
                    }
                    else
                    {
                        if (isNullable)
                        {
                            lines.Add("public set " + ToLowerFirstChar(alternatePropName) + "(value: " + propTypeName + " | null) {");
                            lines.Add("this.setNullableField<" + propTypeName + ">(" + propNameString + ", value);");
                        }
                        else
                        {
                            lines.Add("public set " + ToLowerFirstChar(alternatePropName) + "(value: " + propTypeName + ") {");
                            lines.Add("this.setField<" + propTypeName + ">(" + propNameString + ", value);");
                        }
                    }
                    lines.Add("}");
                }
            }
        }

        /// <summary>
        /// Emits the statement that sets one field's initial value inside the generated
        /// InitializeAllFields. Collections get empty lists, dictionaries or maps. Nested field
        /// objects get a new instance that is initialized itself first. Other values get
        /// GetTypeName's default expression. Example in C#: an int field "Count" yields
        /// SetField("Count", 0), and a field "Address" of type AddressParam yields var objAddress =
        /// new Address(); objAddress.InitializeAllFields(); SetFieldObject("Address", objAddress);.
        /// </summary>
        public void GenerateFieldObjectPropertyDefault(List<string> lines, Type propType, string propName, string language)
        {
            var propTypeName = GetTypeName(propType, language, false, out bool isArray, out string arraySubType, out string arraySubType2, out string defaultValue, out _);
            var alternatePropName = propName;

            if(propTypeName == Normalize(propName, language))
            {
                alternatePropName += "Value";
            }

            if (language == CS)
            {
                string tsPropName = "\"" + propName + "\"";

                if(propTypeName == "byte[]")
                {
                    // byte[] can't be tested to null or it will be assimilated to an array so we must workaround it
                    lines.Add("SetField(" + tsPropName + ", \"\");");
                }
                else if (propTypeName != "string")
                {
                    if (isArray)
                    {
                        if (propType.GetGenericArguments().Count() == 1)    
                            lines.Add("SetFieldArray(" + tsPropName + ", new List<" + arraySubType + ">());");
                        else
                            lines.Add("SetFieldDictionary(" + tsPropName + ", new Dictionary<" + arraySubType + ", " + arraySubType2 + ">());");
                    }
                    else if (IsFieldObject(propType))
                    {
                        lines.Add("var obj" + propName + " = new " + propTypeName + "();");
                        lines.Add("obj" + propName + ".InitializeAllFields();");
                        lines.Add("SetFieldObject(" + tsPropName + ", obj" + propName + ");");
                    }
                    else
                    {
                        // Value types use GetTypeName's default, for example System.Guid.Empty for
                        // Guid or DateTime.MinValue for DateTime.
                        lines.Add("SetField(" + tsPropName + ", " + defaultValue + ");");
                    }
                }
                else
                {
                    lines.Add("SetField(" + tsPropName + ", \"\");");
                }
            }
            else
            {
                string tsPropName = "'" + propName + "'";

                // TypeScript checks single-argument collections first, then field objects, then
                // two-argument maps. Guid lists use the setFieldArrayGuid helper.
                if (isArray && propType.GetGenericArguments().Count() == 1)
                {
                    if(propTypeName == "ObservableCollection<Guid>")
                        lines.Add("this.setFieldArrayGuid(" + tsPropName + ", new ObservableCollection<Guid>());");
                    else
                        lines.Add("this.setFieldArray<" + arraySubType + ">(" + tsPropName + ", new ObservableCollection<" + arraySubType + ">());");
                }
                else if (IsFieldObject(propType))
                {
                    lines.Add("const obj" + propName + " = new " + propTypeName + "();");
                    lines.Add("obj" + propName + ".initializeAllFields();");
                    lines.Add("this.setFieldObject(" + tsPropName + ", obj" + propName + ");");
                }
                else if (isArray && propType.GetGenericArguments().Count() == 2)
                {
                    lines.Add("this.setFieldDictionary(" + tsPropName + ", new Map<" + arraySubType + ", " + arraySubType2 + ">());");
                }
                else
                {
                    // The key is the raw name, so an int field "Count" gives
                    // this.setField<number>('Count', 0);.
                    lines.Add("this.setField<" + propTypeName + ">(" + tsPropName + ", " + defaultValue + ");");
                }
            }
        }

        /// <summary>
        /// Looks up the relation groups of classType and emits methods for each group; a group maps
        /// HTTP verbs to the dispatch info of one relation. Precondition: classType must have a
        /// relations entry. GenerateRestParameterClass calls this only after finding a non-empty
        /// one.
        /// </summary>
        public void GenerateFieldObjectMethods(List<string> lines, Type classType, string language, string regionName, bool interfaceOnly)
        {
            var relations = RestParameter.RestParameterInstancesMethods.FirstOrDefault(x => x.Key == classType).Value;
            string className = GetTypeName(classType, language);

            lines.Add("");

            foreach (var relation in relations.Values)
            {
                GenerateFieldObjectMethod(lines, classType, language, interfaceOnly, relation);
            }
        }

        /// <summary>
        /// Emits client methods for one relation. When the group has a GET entry, everything is
        /// driven by GET's attribute and result type, and POST and DELETE appear only through the
        /// DataRelation loop. Without GET, POST, PUT and DELETE each produce a method of their own.
        /// Template names are built from a base name plus suffixes such as Interface, WithParam,
        /// Nullable and NoConnect. GenerateFromResourceContent then adds the CS or TS ending and
        /// fills the template.
        /// </summary>
        public void GenerateFieldObjectMethod(List<string> lines, Type classType, string language, bool interfaceOnly, SortedDictionary<string, RelationDispatchInfo> relation)
        {
            // Verb keys are matched case-insensitively. A missing verb yields a default
            // KeyValuePair whose Key is null, which the checks below test for.
            var getRelation = relation.FirstOrDefault(x => x.Key.ToUpper() == "GET");
            var postRelation = relation.FirstOrDefault(x => x.Key.ToUpper() == "POST");
            var putRelation = relation.FirstOrDefault(x => x.Key.ToUpper() == "PUT");
            var deleteRelation = relation.FirstOrDefault(x => x.Key.ToUpper() == "DELETE");
            // updateSupported is true when a PUT exists. The relation counts as read-only when it
            // has neither DELETE nor POST.
            bool updateSupported = relation.Any(x => x.Key.ToUpper() == "PUT");
            bool isReadOnly = !relation.Any(x => x.Key.ToUpper() == "DELETE" || x.Key.ToUpper() == "POST");

            foreach (var r in relation.Values)
            {
                foreach (var b in r.Attribute.DependenciesType)
                {
                    // Force we to check all dependencies types to be generated
                    GetTypeName(b, language);
                }
            }

            // Get first
            if (getRelation.Key != null)
            {
                var verb = getRelation.Key.ToUpper();
                string relationName = this.GetRelationName(getRelation.Value.Attribute, classType, language);
                // The method name comes from the CLR method: "GetUsersAsync" → "Users". Replace
                // removes every occurrence, and a name that ends up empty, such as "GetAsync",
                // falls back to the relation name.
                string methodName = getRelation.Value.MethodInfo.Name.Replace("Get", "").Replace("Async", "");
                if (string.IsNullOrEmpty(methodName))
                {
                    methodName = getRelation.Value.Attribute.Relation;
                }

                if (getRelation.Value.Attribute is GetRelationAttribute rrr)
                {
                    if (rrr.ResultType != null && !rrr.IsEntityRelation)
                    {
                        string isArray = "";
                        string fieldPath = "";
                        // Relations nested under a parent field build their path from the parent's
                        // key at runtime. With ParentRelationField "orders", ParentRelationKey
                        // "OrderId" and relation "lines", C# gets $"orders/{OrderId}/lines" and
                        // TypeScript 'orders/' + this.orderId + '/lines'. Other relations use the
                        // quoted relation name.
                        if (getRelation.Value.Attribute is GetFieldObjectRelationAttribute g1)
                        {
                            if (language == CS)
                            {
                                fieldPath = "$\"" + g1.ParentRelationField + "/{" + Normalize(g1.ParentRelationKey, language) + "}/" + relationName + "\"";
                            }
                            else
                            {
                                fieldPath = "'" + g1.ParentRelationField + "/' + this." + Normalize(g1.ParentRelationKey, language) + " + '/" + relationName + "'";
                            }
                        }
                        else
                        {
                            fieldPath = "\"" + relationName + "\"";
                        }

                        // {READONLY} becomes lowercase "true" or "false", which is a valid literal
                        // in both languages.
                        List<KeyValuePair<string, string>> methodParameter = new()
                        {
                            new KeyValuePair<string, string>("{NAME}", methodName),
                            new KeyValuePair<string, string>("{READONLY}", isReadOnly.ToString().ToLower())
                        };

                        // HandleExtraParams runs before the template-specific entries are added.
                        // Because replacement follows list order, its values win over any later
                        // entry with the same key, such as the {VALIDFLAGS} added in the loop
                        // below.
                        HandleExtraParams(rrr, ref methodParameter);

                        var attr = getRelation.Value.Attribute as GetRelationAttribute;
                        // For virtual GETs, the {VIRTUAL} text depends on where the other verbs
                        // are declared. The first of POST, PUT or DELETE, in that order, that
                        // exists and comes from a different class than GET decides. Interface
                        // output then returns here without emitting anything for the relation, and
                        // class output gets "override " in C#. When no such verb exists, C# gets
                        // "virtual ". TypeScript and non-virtual GETs always get an empty string.
                        if (attr.IsVirtual)
                        {
                            var csVirtual = language == CS ? "override " : "";
                            var tsVirtual = language == CS ? "virtual " : "";
                            if (postRelation.Key != null && postRelation.Value.DeclaringClass != getRelation.Value.DeclaringClass)
                            {
                                if (interfaceOnly)
                                {
                                    return;
                                }
                                else
                                {
                                    methodParameter.Add(new KeyValuePair<string, string>("{VIRTUAL}", csVirtual));
                                }
                            }
                            else if (putRelation.Key != null && putRelation.Value.DeclaringClass != getRelation.Value.DeclaringClass)
                            {
                                if (interfaceOnly)
                                {
                                    return;
                                }
                                else
                                {
                                    methodParameter.Add(new KeyValuePair<string, string>("{VIRTUAL}", csVirtual));
                                }
                            }
                            else if (deleteRelation.Key != null && deleteRelation.Value.DeclaringClass != getRelation.Value.DeclaringClass)
                            {
                                if (interfaceOnly)
                                {
                                    return;
                                }
                                else
                                {
                                    methodParameter.Add(new KeyValuePair<string, string>("{VIRTUAL}", csVirtual));
                                }
                            }
                            else
                            {
                                methodParameter.Add(new KeyValuePair<string, string>("{VIRTUAL}", tsVirtual));
                            }
                        }
                        else
                        {
                            methodParameter.Add(new KeyValuePair<string, string>("{VIRTUAL}", ""));

                        }

                        // subtype is the concrete result name; outputSubtype is the I-prefixed
                        // name used in signatures.
                        var subtype = GetTypeName(rrr.ResultType, language);
                        var outputSubtype = GetInterfaceSafeTypeName(rrr.ResultType, language, true);

                        // A derived generator can take over GET output by returning true from
                        // HandleGetGeneration. The default returns false, so the built-in
                        // templates below are used.
                        if (!HandleGetGeneration(rrr, lines, interfaceOnly, language, methodParameter))
                        {


                            // Arrays of parameter objects use FieldObjectRelation, or its
                            // Interface form, with WithParam when a key argument or a query object
                            // is required; for example "FieldObjectRelationWithParamCS".
                            if (rrr.IsArrayResult && rrr.ResultType.IsSubclassOf(typeof(RestParameter)))
                            {
                                string templateName = interfaceOnly ? "FieldObjectRelationInterface" : "FieldObjectRelation";
                                // {UPDATEVALUESALLOWED} is true when the group has a PUT.
                                methodParameter.Add(new KeyValuePair<string, string>("{UPDATEVALUESALLOWED}", updateSupported.ToString().ToLower()));
                                methodParameter.Add(new KeyValuePair<string, string>("{RESULTTYPENAME}", subtype));
                                methodParameter.Add(new KeyValuePair<string, string>("{RESULTINTERFACETYPENAME}", outputSubtype));
                                methodParameter.Add(new KeyValuePair<string, string>("{FIELDID}", rrr.RelationKeyField));

                                if (rrr.RelationKeyFieldMandatory || rrr.QueryType != null)
                                {
                                    templateName += "WithParam";

                                    ExtractMethodParameters(rrr, methodParameter, relationName, language);
                                }
                                else
                                {
                                    methodParameter.Add(new KeyValuePair<string, string>("{RELATION}", fieldPath));
                                }

                                GenerateFromResourceContent(lines, templateName, language, methodParameter);
                            }
                            else if (rrr.IsArrayResult)
                            {
                                // Arrays of other types use ListTypeRelation. With a query-string
                                // parameter, the relation expression appends it: relation "tags"
                                // with parameter "filter" gives "tags?filter=" + value.
                                string templateName = interfaceOnly ? "ListTypeRelationInterface" : "ListTypeRelation";
                                methodParameter.Add(new KeyValuePair<string, string>("{LISTTYPE}", outputSubtype));

                                if (!string.IsNullOrEmpty(rrr.QueryStringParam))
                                {
                                    methodParameter.Add(new KeyValuePair<string, string>("{QUERYPARAM}", rrr.QueryStringParam));

                                    templateName += "WithQuery";
                                    methodParameter.Add(new KeyValuePair<string, string>("{RELATION}", "\"" + relationName + "?" + rrr.QueryStringParam + "=\" + value"));
                                }
                                else
                                {
                                    methodParameter.Add(new KeyValuePair<string, string>("{RELATION}", fieldPath));
                                }

                                GenerateFromResourceContent(lines, templateName, language, methodParameter);
                            }
                            else if (rrr.ResultType.IsSubclassOf(typeof(RestParameter)) || rrr.ResultType == typeof(JObject) || rrr.ResultType == typeof(RestParameter))
                            {
                                    // Dipatch GET
                                    if (!rrr.IsOutputStreamed)
                                {
                                    // Single object results get one method per verb in the group.
                                    // Each method works on its own copy of methodParameter, so
                                    // verb-specific keys do not leak between them.
                                    foreach (var relationItem in relation)
                                    {
                                        List<KeyValuePair<string, string>> curItem = new(methodParameter);
                                        string templateName = interfaceOnly ? "DataRelationInterface" : "DataRelation";

                                        curItem.Add(new KeyValuePair<string, string>("{RESULTTYPENAME}", subtype));
                                        curItem.Add(new KeyValuePair<string, string>("{RESULTINTERFACETYPENAME}", outputSubtype));
                                        // Entries added here only fill placeholders that
                                        // methodParameter did not already set, because earlier
                                        // keys are replaced first. {VIRTUAL}, and the {VALIDFLAGS}
                                        // from the default HandleExtraParams, therefore keep their
                                        // earlier values.
                                        curItem.Add(new KeyValuePair<string, string>("{VIRTUAL}", ""));
                                        curItem.Add(new KeyValuePair<string, string>("{VALIDFLAGS}", "null"));

                                        if (relation.Any(x => x.Key.ToUpper() == "PUT"))
                                        {
                                            curItem.Add(new KeyValuePair<string, string>("{UPDATESUPPORTED}", "true"));

                                        }
                                        else
                                        {
                                            curItem.Add(new KeyValuePair<string, string>("{UPDATESUPPORTED}", "false"));
                                        }

                                        // The verb picks the template suffix: GET → "Get"; DELETE
                                        // → "Delete" with prefix Delete/delete; POST → "Add" with
                                        // prefix Add/add. PUT produces no method, and other verbs
                                        // use the bare base name. Example: a non-interface DELETE
                                        // with a nullable mandatory key and NoConnect resolves to
                                        // DataRelationDeleteWithParamNullableNoConnectCS.
                                        switch (relationItem.Key.ToUpper())
                                        {
                                            case "GET":
                                                templateName += "Get";
                                                break;

                                            case "PUT":
                                                // No template to generate Put
                                                continue;

                                            case "DELETE":
                                                templateName += "Delete";
                                                curItem.Add(new KeyValuePair<string, string>("{VERB}", "DELETE"));
                                                curItem.Add(new KeyValuePair<string, string>("{PREFIX}", Normalize("Delete", language)));
                                                break;

                                            case "POST":
                                                templateName += "Add";
                                                curItem.Add(new KeyValuePair<string, string>("{VERB}", "POST"));
                                                curItem.Add(new KeyValuePair<string, string>("{PREFIX}", Normalize("Add", language)));
                                                break;

                                            default:
                                                break;
                                        }
                                        // "Nullable" is only ever appended after "WithParam".
                                        if (rrr.RelationKeyFieldMandatory || rrr.QueryType != null)
                                        {
                                            templateName += "WithParam";
                                            if (rrr.RelationKeyFieldNullable)
                                            {
                                                templateName += "Nullable";
                                            }
                                            ExtractMethodParameters(rrr, curItem, relationName, language);
                                        }
                                        else
                                        {
                                            curItem.Add(new KeyValuePair<string, string>("{RELATION}", fieldPath));
                                        }

                                        if (rrr.NoConnect)
                                        {
                                            templateName += "NoConnect";
                                        }

                                        GenerateFromResourceContent(lines, templateName, language, curItem);
                                    }
                                }
                                else
                                {
                                    List<KeyValuePair<string, string>> curItem = new(methodParameter);
                                    // Streamed object results use StreamRelationGet, adding their
                                    // parameter entries directly to methodParameter.
                                    string templateName = interfaceOnly ? "StreamRelationInterfaceGet" : "StreamRelationGet";
                                    if (rrr.RelationKeyFieldMandatory || rrr.QueryType != null)
                                    {
                                        templateName += "WithParam";
                                        ExtractMethodParameters(rrr, methodParameter, relationName, language);
                                    }
                                    else
                                    {
                                        methodParameter.Add(new KeyValuePair<string, string>("{RELATION}", fieldPath));
                                    }

                                    GenerateFromResourceContent(lines, templateName, language, methodParameter);
                                }
                            }
                            else if (rrr.ResultType == typeof(Byte) && rrr.IsOutputStreamed)
                            {
                                List<KeyValuePair<string, string>> curItem = new(methodParameter);
                                // Streamed byte results use BinaryStreamRelationGet, with
                                // WithParam under the same rule.
                                string templateName = interfaceOnly ? "BinaryStreamRelationInterfaceGet" : "BinaryStreamRelationGet";
                                if (rrr.RelationKeyFieldMandatory || rrr.QueryType != null)
                                {
                                    templateName += "WithParam";
                                    ExtractMethodParameters(rrr, methodParameter, relationName, language);
                                }
                                else
                                {
                                    methodParameter.Add(new KeyValuePair<string, string>("{RELATION}", fieldPath));
                                }

                                GenerateFromResourceContent(lines, templateName, language, methodParameter);
                            }
                            else
                            {
                                // Any other result type produces a NotImplementedGet template that
                                // receives only {NAME}.
                                GenerateFromResourceContent(lines, interfaceOnly ? "NotImplementedGetInterface" : "NotImplementedGet", language, new List<KeyValuePair<string, string>>() {
                                    new KeyValuePair<string, string>("{NAME}", methodName),
                                });
                            }
                        }
                    }
                    else if (rrr.ResultType != null && rrr.IsEntityRelation)
                    {
                        List<KeyValuePair<string, string>> methodParameter = new()
                        {
                            new KeyValuePair<string, string>("{NAME}", methodName),
                            new KeyValuePair<string, string>("{RELATION}", "\"" + relationName + "\"")
                        };

                        HandleExtraParams(rrr, ref methodParameter);

                        var subtype = GetTypeName(rrr.ResultType, language);
                        var outputSubtype = GetInterfaceSafeTypeName(rrr.ResultType, language, true);
                    }
                }
            }
            else
            {
                // Without GET, each present verb gets its own method. An attribute of an
                // unexpected type falls back to a NotImplemented template.
                if (postRelation.Key != null)
                {
                    if(postRelation.Value.Attribute is PostRelationAttribute postAttrib)
                    {
                        List<KeyValuePair<string, string>> methodParameter = new();
                        // The method name comes from the attribute's GeneratedMethodName,
                        // normalized per language.
                        methodParameter.Add(new KeyValuePair<string, string>("{NAME}", Normalize(postAttrib.GeneratedMethodName, language)));
                        methodParameter.Add(new KeyValuePair<string, string>("{VERB}", "POST"));
                        methodParameter.Add(new KeyValuePair<string, string>("{REQUESTMETHOD}", Normalize("ExecuteRequestTransactionAsync", language ) ));

                        string relationName = this.GetRelationName(postRelation.Value.Attribute, classType, language);

                        string templateName;
                        
                        // Without a key field, the body type drives the parameters through
                        // AnalyseInputParam. With a key field, ExtractMethodParameters builds the
                        // key argument and path instead, and the body type is not analysed.
                        if(String.IsNullOrEmpty( postRelation.Value.Attribute.RelationKeyField) )
                        {
                            methodParameter.Add(new KeyValuePair<string, string>("{RELATION}", "\"" + relationName +"\"" ));

                            AnalyseInputParam(postAttrib.BodyType, postAttrib.IsArrayInput, language, ref methodParameter);
                            templateName = AnalyseOutputParam(classType, language, interfaceOnly, postAttrib, ref methodParameter);
                        }
                        else
                        {
                            ExtractMethodParameters(postAttrib, methodParameter, relationName, language);

                            templateName = AnalyseOutputParam(classType, language, interfaceOnly, postAttrib, ref methodParameter);
                        }

                        // These fallbacks are appended last, so under list-order replacement they
                        // only affect placeholders that no earlier entry has replaced.
                        if (!methodParameter.Any(x => x.Value == "{ASSIGNATIONCODE}"))
                        {
                            methodParameter.Add(new KeyValuePair<string, string>("{ASSIGNATIONCODE}", ""));
                        }

                        if (!methodParameter.Any(x => x.Value == "{PARAMOBJECT}"))
                        {
                            methodParameter.Add(new KeyValuePair<string, string>("{PARAMOBJECT}", "null"));
                        }

                        GenerateFromResourceContent(lines, templateName, language, methodParameter);
                    }
                    else
                    {
                        GenerateFromResourceContent(lines, interfaceOnly ? "NotImplementedPostInterface" : "NotImplementedPost", language, new List<KeyValuePair<string, string>>() {
                            new KeyValuePair<string, string>("{NAME}", Normalize(postRelation.Value.Attribute.Relation, language) ) ,
                            });
                    }
                }

                if (putRelation.Key != null)
                {
                    if (putRelation.Value.Attribute is PutRelationAttribute putAttrib)
                    {

                        string relationName = this.GetRelationName(putRelation.Value.Attribute, classType, language);

                        List<KeyValuePair<string, string>> methodParameter = new()
                        {
                            new KeyValuePair<string, string>("{NAME}", Normalize(putAttrib.GeneratedMethodName, language)),
                            new KeyValuePair<string, string>("{RELATION}", "\"" + relationName + "\""),
                            new KeyValuePair<string, string>("{VERB}", "PUT"),
                            new KeyValuePair<string, string>("{REQUESTMETHOD}", Normalize("ExecuteRequestTransactionAsync", language))
                        };

                        // PUT always uses SimplePostPutRelation, with WithParam when there is a
                        // body; its result type is not analysed.
                        AnalyseInputParam(putAttrib.BodyType, putAttrib.IsArrayInput, language, ref methodParameter);
                        string templateName = interfaceOnly ? "SimplePostPutRelationInterface" : "SimplePostPutRelation";
                        if (putAttrib.BodyType != null)
                        {
                            templateName += "WithParam";
                        }

                        GenerateFromResourceContent(lines, templateName, language, methodParameter);
                    }
                    else
                    {
                        GenerateFromResourceContent(lines, interfaceOnly ? "NotImplementedPostInterace" : "NotImplementedPost", language, new List<KeyValuePair<string, string>>() {
                            new KeyValuePair<string, string>("{NAME}", Normalize(putRelation.Value.Attribute.Relation, language) ) ,
                            });
                    }
                }

                if (deleteRelation.Key != null)
                {
                    if (deleteRelation.Value.Attribute is DeleteRelationAttribute deleteAttrib)
                    {
                        string relationName = this.GetRelationName(deleteRelation.Value.Attribute, classType, language);

                        List<KeyValuePair<string, string>> methodParameter = new()
                        {
                            new KeyValuePair<string, string>("{NAME}", Normalize(deleteAttrib.GeneratedMethodName, language)) ,
                            new KeyValuePair<string, string>("{VERB}", "DELETE"),
                            new KeyValuePair<string, string>("{REQUESTMETHOD}", Normalize("ExecuteRequestTransactionAsync", language ) ),
                        };

                        AnalyseInputParam(deleteAttrib.BodyType, deleteAttrib.IsArrayInput, language, ref methodParameter);

                        string templateName = interfaceOnly ? "SimplePostPutRelationInterface" : "SimplePostPutRelation";
                        if (deleteAttrib.BodyType != null)
                        {
                            templateName += "WithParam";
                            // Extra replacement for delete
                            var extraRelation = methodParameter.FirstOrDefault(x => x.Key == "{EXTRARELATION}").Value ?? "";
                            // With a body, the path gets the {EXTRARELATION} of an expanded body
                            // appended: "/{id}" in C# gives $"users/{id}", and " + '/' + id" in
                            // TypeScript gives 'users' + '/' + id. A body that was not expanded
                            // has no {EXTRARELATION}, so the path is the bare relation.
                            if (language == CS)
                            {
                                relationName = "$\"" + relationName + extraRelation + "\"";
                            }
                            else
                            {
                                relationName = "'" + relationName + "'" + extraRelation;
                            }
                            methodParameter.Add(new KeyValuePair<string, string>("{RELATION}", relationName ));
                            // The earlier {ASSIGNATIONCODE} and {PARAMOBJECT} entries are removed
                            // first so that the empty assignation and the null parameter object
                            // take effect; otherwise the earlier values would be replaced first.
                            methodParameter.RemoveAll(x => x.Key == "{ASSIGNATIONCODE}");
                            methodParameter.Add(new KeyValuePair<string, string>("{ASSIGNATIONCODE}", ""));
                            methodParameter.RemoveAll(x => x.Key == "{PARAMOBJECT}");
                            methodParameter.Add(new KeyValuePair<string, string>("{PARAMOBJECT}", "null"));

                        }
                        else
                        {
                            // delete has no body, it's normal we didn't add '{PARAMOBJECT}' parameter
                            // delete has no result, it's normal we didn't add '{SELECTCODE}\{DEFAULTVALUE}\{REQUESTMETHOD}' parameters
                            methodParameter.Add(new KeyValuePair<string, string>("{RELATION}", "\"" + relationName + "\""));
                        }
                        GenerateFromResourceContent(lines, templateName, language, methodParameter);
                    }
                    else
                    {
                        GenerateFromResourceContent(lines, interfaceOnly ? "NotImplementedPostInterface" : "NotImplementedPost", language, new List<KeyValuePair<string, string>>() {
                            new KeyValuePair<string, string>("{NAME}", Normalize(deleteRelation.Value.Attribute.Relation, language)) ,
                            });
                    }
                }
            }
        }
   
        /// <summary>
        /// Builds the argument list {FULLPARAMDEF} and the runtime path expression {RELATION} for
        /// relations that need a key, a query object or both, plus {RELATIONONLY} with the quoted
        /// bare name. Example: relation "users" with a mandatory Guid key "UserId" gives C# "Guid
        /// userId" and $"users/{userId}", and TypeScript "userId: Guid" and 'users/' + userId. A
        /// nullable key adds "= null" in C# or becomes "userId?: Guid" in TypeScript. With neither
        /// a key nor a query, both values stay empty.
        /// </summary>
        private void ExtractMethodParameters( RelationAttribute relationAttr, List<KeyValuePair<string, string>> newParameters, string relationName, string language )
        {
            string paramObject = "";
            string paramDefinition = "";
            if (relationAttr.RelationKeyFieldMandatory)
            {
                var finalTypeName = GetInterfaceSafeTypeName(relationAttr.RelationKeyFieldType, language);
                var paramName = ToLowerFirstChar(relationAttr.RelationKeyField);

                // {PARAMTYPE} and {PARAMNAME} are added only when a key is mandatory.
                newParameters.Add(new KeyValuePair<string, string>("{PARAMTYPE}", finalTypeName));
                newParameters.Add(new KeyValuePair<string, string>("{PARAMNAME}", paramName));

                if (language == CS)
                {
                    paramDefinition = finalTypeName + " " + paramName;
                    if (relationAttr.RelationKeyFieldNullable)
                    {
                        paramDefinition += " = null";
                    }
                    paramObject = "$\"" + relationName + "/{" + paramName + "}\"";
                }
                else
                {
                    if(relationAttr.RelationKeyFieldNullable)
                    {
                        paramDefinition = paramName + "?: " + finalTypeName;
                    }
                    else
                    {
                        paramDefinition = paramName + ": " + finalTypeName;
                    }
                    paramObject = "'" + relationName + "/' + " + paramName;
                }
            }

            // A query object adds a "query" argument and appends its query string to the path, for
            // example "users" + "?" + query.toQueryString(), placed after the key path when there
            // is one. A parameter query type is I-prefixed.
            if(relationAttr.QueryType != null)
            {
                var finalTypeName = GetInterfaceSafeTypeName(relationAttr.QueryType, language);
                if (string.IsNullOrEmpty(paramDefinition))
                {
                    paramObject = "\"" + relationName + "\"";
                }
                else
                {
                    paramDefinition += ", ";
                }
                if (language == CS)
                {
                    paramDefinition  += finalTypeName + " query";

                }
                else
                {
                    paramDefinition += "query: " + finalTypeName;
                }
                paramObject += " + \"?\" + query.toQueryString()";
            }

            newParameters.Add(new KeyValuePair<string, string>("{FULLPARAMDEF}", paramDefinition));
            newParameters.Add(new KeyValuePair<string, string>("{RELATION}", paramObject));
            newParameters.Add(new KeyValuePair<string, string>("{RELATIONONLY}", "\"" + relationName + "\""));
        }

        /// <summary>
        /// Writes a complete class or interface for one RestParameter type, in this order: header
        /// with base types, numbered ordered fields, one field-backed property per reflected
        /// property, relation methods and, for classes, an InitializeAllFields override. The type
        /// needs a parameterless constructor and an entry in RestParameterInstancesProperties.
        /// Lines are appended unindented; GenCode indents them later from their brace balance.
        /// </summary>
        public void GenerateRestParameterClass(List<string> lines, Type classType, string language, bool interfaceOnly)
        {
            // The instance is used only to read PreverseHierarchy.
            var restparameterAttr = Activator.CreateInstance(classType) as RestParameter;
            var props = RestParameter.RestParameterInstancesProperties.FirstOrDefault(x => x.Key == classType).Value;
            var relations = RestParameter.RestParameterInstancesMethods.FirstOrDefault(x => x.Key == classType).Value;
            string className = GetTypeName(classType, language);
            var classHeader = new HeaderInfo(this);
            classHeader.Setup(classType, language, interfaceOnly);

            // Base class? Intf stuff?
            {
                // Object parameters derive from RestObject, or IRestObject for interfaces.
                // Hierarchy-preserving subclasses add their own I-prefixed interface (classes) or
                // extend their base type's I-prefixed interface (interfaces). All other classes
                // derive from FieldObjectWithRelations when they have relations and from
                // FieldObject otherwise, and also implement their own interface.
                if (classType.IsSubclassOf(typeof(RestObjectParameter)))
                {
                    if (!interfaceOnly)
                    {
                        classHeader.SetBaseClass("RestObject", false);
                        classHeader.AddBaseClass("I" + classHeader.ClassName, true);
                    }
                    else
                    {
                        classHeader.SetBaseClass("IRestObject", true);
                    }
                }
                else
                {
                    if (restparameterAttr.PreverseHierarchy && classType.BaseType != typeof(RestParameter))
                    {
                        if (!interfaceOnly)
                        {
                            classHeader.AddBaseClass("I" + classHeader.ClassName, true);
                        }
                        else
                        {
                            classHeader.SetBaseClass("I" + classHeader.BaseClassName, true);
                        }

                        // Overload decorators are produced only for TypeScript.
                        var overloads = CreateRestParameterOverloadAttributes(classType, language);
                        foreach(string overloadLine in overloads)
                        {
                            classHeader.AddAttributeLine(overloadLine);
                        }
                    }
                    else
                    {
                        if (!interfaceOnly)
                        {
                            if (relations == null || relations.Count == 0)
                            {
                                classHeader.SetBaseClass("FieldObject", false);
                            }
                            else
                            {
                                classHeader.SetBaseClass("FieldObjectWithRelations", false);
                            }

                            classHeader.AddBaseClass("I" + classHeader.ClassName, true);
                        }
                        else
                        {
                            classHeader.SetBaseClass("IFieldObject", true);
                        }
                    }
                }
            }

            // The header is written once; the body follows and is closed by the final brace lines
            // at the end.
            classHeader.Generate(null, lines);

            // Ordered-field parameters get API.Max numbered string fields whose key is the index.
            // With Prefix "Col" and Max 3, that gives Col0, Col1 and Col2 (col0… in TypeScript),
            // mapped to fields "0", "1" and "2". Without the class attribute, none are generated.
            if (classType.IsSubclassOf(typeof(RestOrderedFieldParam)))
            {
                RestOrderedFieldParamClassAttribute API = Attribute.GetCustomAttribute(classType, typeof(RestOrderedFieldParamClassAttribute)) as RestOrderedFieldParamClassAttribute;
                if (API != null)
                {
                    for (int i = 0; i < API.Max; i++)
                    {

                        if (language == CS)
                        {
                            lines.Add(string.Format("[Field(\"{0}\")]", i));
                            if (interfaceOnly)
                            {
                                lines.Add(string.Format("public string {0}{1} {{ get; set; }}", API.Prefix, i));
                            }
                            else
                            {
                                lines.Add(string.Format("public string {0}{1}", API.Prefix, i));
                                lines.Add("{");
                                lines.Add("get { return GetField(); }");
                                lines.Add("set { SetField(value); }");
                                lines.Add("}");
                            }
                        }
                        else
                        {
                            var propName = ToLowerFirstChar(string.Format("{0}{1}", API.Prefix, i));
                            if (interfaceOnly)
                            {
                                lines.Add(propName + ": string;");
                            }
                            else
                            {
                                lines.Add("public get " + propName + "(): string {");
                                lines.Add(string.Format("return this.getField<string>('{0}');", i));
                                lines.Add("}");
                                lines.Add("");
                                lines.Add("public set " + propName + "(value: string) {");
                                lines.Add(string.Format("this.setField<string>('{0}', value);", i));
                                lines.Add("}");
                            }
                        }
                    }
                }

            }

            foreach (var prop in props)
            {
                string propName = prop.PropertyInfo.Name;

                // With PreverseHierarchy, only properties declared on this exact type are emitted;
                // inherited ones are left to the generated base type.
                if (restparameterAttr.PreverseHierarchy)
                {
                    if( prop.PropertyInfo.DeclaringType != classType)
                    {
                        continue;
                    }
                }

                if (interfaceOnly)
                {
                    GenerateFieldObjectPropertyInterface(lines, prop.PropertyInfo.PropertyType, propName, language, true, true);
                }
                else
                {
                    GenerateFieldObjectProperty(lines, classType, prop.PropertyInfo.PropertyType, propName, language, true, true, true, "" );
                }
            }

            // Generate submethods
            if (relations != null && relations.Count > 0)
            {
                GenerateFieldObjectMethods(lines, classType, language, "Methods", interfaceOnly);
            }

            // Only classes get the initializer; interfaces close right after their methods.
            if(!interfaceOnly)
            {
                // Default
                lines.Add("");
                if (language == CS)
                {
                    lines.Add("public override void InitializeAllFields()");
                    lines.Add("{");
                    // A base InitializeAllFields call is emitted when hierarchy is preserved or
                    // the type derives from something other than RestParameter directly; otherwise
                    // no base call is written.
                    if (restparameterAttr.PreverseHierarchy || classType.BaseType != typeof(RestParameter))
                    {
                        lines.Add("base.InitializeAllFields();");
                    }
                }
                else
                {
                    lines.Add("public initializeAllFields(): void {");
                    if (restparameterAttr.PreverseHierarchy || classType.BaseType != typeof(RestParameter))
                    {
                        lines.Add("super.initializeAllFields();");
                    }
                }

                foreach (var prop in props)
                {
                    if (restparameterAttr.PreverseHierarchy)
                    {
                        if (prop.PropertyInfo.DeclaringType != classType)
                        {
                            continue;
                        }
                    }
                    GenerateFieldObjectPropertyDefault(lines, prop.PropertyInfo.PropertyType, prop.PropertyInfo.Name, language);
                }
                lines.Add("}");
            }
            // Closes the class or interface opened by the header; the blank line separates it from
            // the next type.
            lines.Add("}");
            lines.Add("");
        }

        /// <summary>
        /// Looks up a template by name plus the language ending ("CS" or "TS"), applies the
        /// replacements and appends the non-empty lines. Replacement walks the list in order, and
        /// each key replaces every occurrence, so when a key appears twice only its first value has
        /// an effect. An unknown section raises an exception naming the full section, for example
        /// "The resource 'DataRelationGetWithParamCS' was not found".
        /// </summary>
        public void GenerateFromResourceContent(List<string> lines, string resourceName, string language, List<KeyValuePair<string, string>> replacementList, string region = null)
        {


            if (!string.IsNullOrEmpty(region))
            {
                AddRegion(lines, true, region, language);
            }

            if (language == CS)
            {
                resourceName += "CS";
            }
            else
            {
                resourceName += "TS";
            }

            string code;
            try
            {
                // The KeyNotFoundException from the dictionary is replaced by one that names the
                // missing section.
                code = _codeSections[resourceName];
            }
            catch (Exception ex)
            {
                throw new Exception("The resource '" + resourceName + "' was not found");
            }

            foreach (var replacementGroup in replacementList)
            {
                code = code.Replace(replacementGroup.Key, replacementGroup.Value);
            }

            // Lines are split on \n and lose a trailing \r, their leading spaces and every tab;
            // empty lines are dropped, and GenCode rebuilds the indentation later. A line of only
            // spaces survives as an empty string. Multi-line replacement values, such as
            // assignation code with \r\n breaks, are split the same way.
            string newLine = "";
            var separator = new char[] { '\n' };
            var codeLines = code.Split(separator);
            foreach (var codeLine in codeLines)
            {
                if (!string.IsNullOrEmpty(codeLine))
                {
                    newLine = codeLine.TrimEnd('\r').TrimStart(' ').Replace("\t", "");
                    lines.Add(newLine);
                }
            }

            if (!string.IsNullOrEmpty(region))
            {
                AddRegion(lines, false, region, language);
            }
        }

        #region Protected 

        /// <summary>
        /// Default TypeScript field key: the raw name in single quotes, for example 'Count'.
        /// </summary>
        protected virtual string GeneratePropNameString(Type ownerType, string propName)
        {
            return "'" + propName + "'";
        }

        /// <summary>
        /// Hook for custom GET output: return true after adding lines to skip the built-in
        /// templates.
        /// </summary>
        protected virtual bool HandleGetGeneration(GetRelationAttribute getRelationAttr, List<string> lines, bool interfaceOnly, string language , List<KeyValuePair<string, string>> parameters)
        {
            return false;
        }

        /// <summary>
        /// Relation path segment used in generated URLs; by default the attribute's Relation value
        /// unchanged.
        /// </summary>
        protected virtual string GetRelationName(RelationAttribute attr, Type classType, string language )
        {
            return attr.Relation;
        }
        /// <summary>
        /// Adds default {VALIDFLAGS} ("null") and {CSVALIDFLAGS} (empty). Callers add these before
        /// their template-specific entries, so they take precedence in replacement.
        /// </summary>
        protected virtual void HandleExtraParams(RelationAttribute attr, ref List<KeyValuePair<string, string>> parameters)
        {
            parameters.Add(new KeyValuePair<string, string>("{VALIDFLAGS}", "null"));
            parameters.Add(new KeyValuePair<string, string>("{CSVALIDFLAGS}", ""));
        }

        /// <summary>
        /// Keeps one blank line before a new block: appends "" unless the list is empty or already
        /// ends with an empty line.
        /// </summary>
        protected void GenEnterCodeIfMissing(List<string> lines, string language)
        {
            if (lines.Count == 0)
            {
                return;
            }

            if (lines[lines.Count - 1] != "")
            {
                lines.Add("");
            }
        }


        /// <summary>
        /// Decides whether a type is handled as a nested field object: any class that is not an
        /// array, not generic and not string, except IPAddress, JArray and object. JObject and
        /// parameter types count; Guid, DateTime, byte[] and List&lt;T&gt; do not.
        /// </summary>
        protected bool IsFieldObject(Type type)
        {
            if (type == typeof(System.Net.IPAddress) || type == typeof(JArray) || type == typeof(object))
            {
                return false;
            }
            if (type.IsClass && !type.IsArray && !type.IsGenericType && type != typeof(string))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Null and empty input come back unchanged.
        /// </summary>
        protected string ToLowerFirstChar(string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;
            return char.ToLowerInvariant(input[0])  + input.Substring(1);
        }

        /// <summary>
        /// Has no empty check, so null or empty input throws; callers must pass at least one
        /// character.
        /// </summary>
        protected string ToUpperFirstChar(string input)
        {
            return char.ToUpperInvariant(input[0]) + input.Substring(1);
        }

        protected static void AddCodeResource(string fileContent)
        {
            lock (_lock)
            {
                StringBuilder currentSection = new StringBuilder();
                string currentSectionName = null;

                var lines = fileContent.Split('\n');
                foreach (var origLine in lines)
                {
                    string line = origLine;
                    // Split('\n') strips the newline, so a CRLF line comes back ending in "\r".
                    // Putting "\n" back restores the CRLF pair inside the stored section. LF-only
                    // lines get their "\n" back the same way.
                    line = line + "\n";

                    var sectionFinder = _codeRegex.Match(line);
                    if (sectionFinder.Success)
                    {
                        if (currentSectionName != null)
                        {
                            // A repeated name prints "duplicate", then Dictionary.Add throws
                            // ArgumentException, so the first definition stays and parsing of this
                            // file stops.
                            if (_codeSections.ContainsKey(currentSectionName))
                            {
                                Console.WriteLine("duplicate");
                            }
                            _codeSections.Add(currentSectionName, currentSection.ToString());
                        }
                        currentSectionName = sectionFinder.Groups[1].Value;
                        currentSection = new StringBuilder();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(currentSectionName))
                        {
                            currentSection.Append(line);
                        }
                    }
                }

                if (currentSectionName != null)
                {
                    AddCodeContent(currentSectionName, currentSection.ToString());
                }
            }
        }

        /// <summary>
        /// Adds one section under the lock. A name that is already present prints "duplicate", then
        /// Dictionary.Add throws ArgumentException.
        /// </summary>
        protected static void AddCodeContent(string section, string code)
        {
            lock(_lock)
            {
                if (_codeSections.ContainsKey(section))
                {
                    Console.WriteLine("duplicate");
                }
                _codeSections.Add(section, code);
            }
        }
        /// <summary>
        /// Fills {FULLPARAMDEF}, {ASSIGNATIONCODE} and {PARAMOBJECT}, plus {EXTRARELATION} when
        /// expanding, for a request body type. A small expandable parameter object is flattened
        /// into one method argument per property, and the generated method rebuilds them into a
        /// FieldObject. Otherwise the body is a single "value" argument, which can take a null
        /// default and then create an empty instance. A null inputType adds nothing.
        /// </summary>
        protected void AnalyseInputParam(Type inputType, bool isArray, string language , ref List<KeyValuePair<string, string>> param)
        {
            if( inputType != null)
            {
                bool isOptional = false;
                // Classes other than string are instantiated to read IsOptional and CanExpand,
                // which needs a parameterless constructor. A class that is not a RestParameter
                // gets empty assignation code.
                if (inputType.IsClass && inputType != typeof(string))
                {
                    RestParameter restAttr = Activator.CreateInstance(inputType) as RestParameter;
                    if ( restAttr != null)
                    {
                        isOptional = restAttr.IsOptional;

                        if (CanBeExpanded(restAttr, inputType))
                        {
                            {
                                // Example for a body with Guid Id and string Name in C#:
                                // {FULLPARAMDEF} "Guid id, string name"; {ASSIGNATIONCODE} creates
                                // inParam and calls inParam.SetField("Id", id) and
                                // inParam.SetField("Name", name); {EXTRARELATION} "/{id}/{name}";
                                // {PARAMOBJECT} "inParam.ToJson()". TypeScript gives "id: Guid,
                                // name: string", setFieldGuid('id', id) and setField('name',
                                // name), and " + '/' + id + '/' + name".
                                StringBuilder assignation = new StringBuilder();
                                StringBuilder paramAssignationList = new StringBuilder();
                                StringBuilder extraRelation = new StringBuilder();


                                if (language == CS)
                                {
                                    assignation.Append("var inParam = new FieldObject();\r\n");
                                }
                                else
                                {
                                    assignation.Append("const inParam = new FieldObject();\r\n");
                                }

                                foreach (var prop in RestParameter.RestParameterInstancesProperties[inputType])
                                {
                                    var finalPropTypeName = GetTypeName(prop.PropertyInfo.PropertyType, language);
                                    var propName = Normalize(prop.PropertyInfo.Name, language);
                                    var propNameLCF = ToLowerFirstChar(propName);

                                    // 'new' is a keyword, javascript don't care about keyword, c# do, so c# filter it.
                                    if(propNameLCF == "new" || propNameLCF == "old" )
                                    {
                                        // "old" gets the same "Value" suffix: a property Old
                                        // becomes argument oldValue, while its field key stays
                                        // "Old".
                                        propNameLCF = propNameLCF + "Value";
                                    }

                                    if (language == CS)
                                    {
                                        extraRelation.Append("/{" + propNameLCF + "}");


                                        // Nullable<T> is generic, so nullable properties land here
                                        // and get a HasValue guard; other generic properties are
                                        // stored with SetFieldArray.
                                        if (prop.PropertyInfo.PropertyType.IsGenericType)
                                        {
                                            if (Nullable.GetUnderlyingType(prop.PropertyInfo.PropertyType) == null)
                                            {
                                                assignation.Append("inParam.SetFieldArray(\"" + propName + "\", " + propNameLCF + ");\r\n");
                                            }
                                            else
                                            {
                                                // Is nullable
                                                assignation.Append("if (" + propNameLCF + ".HasValue)\r\n");
                                                assignation.Append("{\r\n");
                                                assignation.Append("inParam.SetField(\"" + propName + "\", " + propNameLCF + ");\r\n");
                                                assignation.Append("}\r\n");
                                            }
                                        }
                                        else
                                        {
                                            {
                                                assignation.Append("inParam.SetField(\"" + propName + "\", " + propNameLCF + ");\r\n");
                                            }
                                        }

                                        var finalPropTypeNameFinal = GetInterfaceSafeTypeName(prop.PropertyInfo.PropertyType, language);

                                        paramAssignationList.Append(finalPropTypeNameFinal + " " + propNameLCF + ", ");

                                    }
                                    else
                                    {
                                        extraRelation.Append(" + '/' + " + propNameLCF);
                                        if (finalPropTypeName == "Guid")
                                        {
                                            assignation.Append("inParam.setFieldGuid('" + propName + "', " + propNameLCF + ");\r\n");
                                        }
                                        else if (finalPropTypeName == "Date")
                                        {
                                            assignation.Append("inParam.setFieldDate('" + propName + "', " + propNameLCF + ");\r\n");
                                        }
                                        else if (Nullable.GetUnderlyingType(prop.PropertyInfo.PropertyType) == null && prop.PropertyInfo.PropertyType.IsGenericType && prop.PropertyInfo.PropertyType.GetGenericArguments().Count() == 1)
                                        {
                                            // Simple array
                                            var subtype = GetTypeName(prop.PropertyInfo.PropertyType.GenericTypeArguments[0], language);
                                            if (finalPropTypeName == "ObservableCollection<Guid>")
                                            {
                                                assignation.Append("inParam.setFieldArrayGuid('" + propName + "', " + propNameLCF + ");\r\n");
                                            }
                                            else
                                            {
                                                assignation.Append("inParam.setFieldArray<" + subtype + ">('" + propName + "', " + propNameLCF + ");\r\n");
                                            }
                                        }
                                        else
                                        {
                                            assignation.Append("inParam.setField('" + propName + "', " + propNameLCF + ");\r\n");
                                        }

                                        var finalPropTypeNameFinal = GetInterfaceSafeTypeName(prop.PropertyInfo.PropertyType, language);
                                        paramAssignationList.Append(propNameLCF + ": " + finalPropTypeNameFinal + ", ");
                                    }
                                }
                                // The trailing ", " is trimmed from the argument list.
                                param.Add(new KeyValuePair<string, string>("{FULLPARAMDEF}", paramAssignationList.ToString().TrimEnd(' ',',')));
                                param.Add(new KeyValuePair<string, string>("{ASSIGNATIONCODE}", assignation.ToString()));
                                param.Add(new KeyValuePair<string, string>("{EXTRARELATION}", extraRelation.ToString()));
                                if (language == CS)
                                {
                                    param.Add(new KeyValuePair<string, string>("{PARAMOBJECT}", "inParam.ToJson()"));
                                }
                                else
                                {
                                    param.Add(new KeyValuePair<string, string>("{PARAMOBJECT}", "inParam"));

                                }
                            }
                            // Expanded bodies stop here, so the single "value" argument below is
                            // not added.
                            return;
                        }
                        else if (isOptional)
                        {
                            // Optional bodies that are not expanded get a null default on the
                            // argument, plus generated code that substitutes a new instance, for
                            // example "if ( value == null ) { value = new User(); }".
                            var finalPropTypeName = GetTypeName(inputType, language);
                            
                            StringBuilder assignation = new StringBuilder();
                            if (language == CS)
                            {
                                assignation.Append("if ( value == null )\r\n");
                                assignation.Append("{\r\n");
                                assignation.Append("value = new " + finalPropTypeName + "();\r\n");
                                assignation.Append("}\r\n");
                            }
                            else
                            {
                                assignation.Append("if ( value == null ) {\r\n");
                                assignation.Append("value = new " + finalPropTypeName + "();\r\n");
                                assignation.Append("}\r\n");
                            }
                            param.Add(new KeyValuePair<string, string>("{ASSIGNATIONCODE}", assignation.ToString()));
                        }
                        else
                        {
                            param.Add(new KeyValuePair<string, string>("{ASSIGNATIONCODE}", ""));
                        }
                    }
                    else
                    {
                        param.Add(new KeyValuePair<string, string>("{ASSIGNATIONCODE}", ""));
                    }
                }
                else
                {
                    param.Add(new KeyValuePair<string, string>("{ASSIGNATIONCODE}", ""));
                }

                // Single-value argument: C# takes the I-prefixed type, a List<> of it for arrays,
                // or "= null" when optional; TypeScript uses Array<> or "| null". Example: an
                // optional UsersParam gives "IUser value = null" in C# and "value: IUser | null"
                // in TypeScript.
                var interfaceFinalPropTypeName = GetInterfaceSafeTypeName(inputType, language);
                if (language == CS)
                {
                    if (isArray)
                    {
                        param.Add(new KeyValuePair<string, string>("{FULLPARAMDEF}", "List<" + interfaceFinalPropTypeName + "> value"));
                    }
                    else
                    {
                        if (isOptional)
                        {
                            param.Add(new KeyValuePair<string, string>("{FULLPARAMDEF}", interfaceFinalPropTypeName + " value = null"));
                        }
                        else
                        {
                            param.Add(new KeyValuePair<string, string>("{FULLPARAMDEF}", interfaceFinalPropTypeName + " value"));
                        }
                    }
                }
                else
                {
                    if (isArray)
                    {
                        param.Add(new KeyValuePair<string, string>("{FULLPARAMDEF}", "value: Array<" + interfaceFinalPropTypeName + ">"));
                    }
                    else
                    {
                        if (isOptional)
                        {
                            param.Add(new KeyValuePair<string, string>("{FULLPARAMDEF}", "value: " + interfaceFinalPropTypeName + " | null"));
                        }
                        else
                        {
                            param.Add(new KeyValuePair<string, string>("{FULLPARAMDEF}", "value: " + interfaceFinalPropTypeName));
                        }
                    }
                }


                // C# serializes the argument itself, arrays through JArray.FromObject and anything
                // else through ToJson(); TypeScript passes value unchanged.
                if (language == CS)
                {
                    if (isArray)
                    {
                        param.Add(new KeyValuePair<string, string>("{PARAMOBJECT}", "JArray.FromObject(value)"));
                    }
                    else
                    {
                        param.Add(new KeyValuePair<string, string>("{PARAMOBJECT}", "value.ToJson()"));
                    }
                }
                else
                {
                    param.Add(new KeyValuePair<string, string>("{PARAMOBJECT}", "value"));
                }
            }

        }

        /// <summary>
        /// Chooses the POST template and, when there is a result type, builds {RESULTTYPENAME},
        /// {RESULTINTERFACETYPENAME}, {SELECTCODE} (code that turns the response into the result)
        /// and {DEFAULTVALUE} (the C# fallback return). Without a result type,
        /// SimplePostPutRelation is used; with one, PostRelation. Either gets WithParam when a body
        /// or key type exists. {REQUESTMETHOD} is added in both cases.
        /// </summary>
        protected string AnalyseOutputParam(Type classType, string language, bool interfaceOnly, PostRelationAttribute postRelationAttr, ref List<KeyValuePair<string, string>> param)
        {
            string templateName = "";
            if (postRelationAttr.ResultType == null)
            {
                templateName = interfaceOnly ? "SimplePostPutRelationInterface" : "SimplePostPutRelation";
                if (postRelationAttr.BodyType != null || postRelationAttr.RelationKeyFieldType != null)
                {
                    templateName += "WithParam";
                }
            }
            else
            {
                var subtype = GetTypeName(postRelationAttr.ResultType, language);
                var outputSubtype = GetInterfaceSafeTypeName(postRelationAttr.ResultType, language);
                if (postRelationAttr.IsArrayResult)
                {
                    if (language == CS)
                    {
                        param.Add(new KeyValuePair<string, string>("{RESULTTYPENAME}", "List<" + subtype + ">"));
                        param.Add(new KeyValuePair<string, string>("{RESULTINTERFACETYPENAME}", "List<" + outputSubtype + ">"));
                    }
                    else
                    {
                        param.Add(new KeyValuePair<string, string>("{RESULTTYPENAME}", "Array<" + subtype + ">"));
                        param.Add(new KeyValuePair<string, string>("{RESULTINTERFACETYPENAME}", "Array<" + outputSubtype + ">"));
                    }
                }
                else
                {
                    param.Add(new KeyValuePair<string, string>("{RESULTTYPENAME}", subtype));
                    param.Add(new KeyValuePair<string, string>("{RESULTINTERFACETYPENAME}", outputSubtype));
                }

                // Scalar results read either the whole body or the one field named by
                // ResultFieldId. Example: an int with ResultFieldId "id" gives, in C#, var obj =
                // JObject.Parse(response.Body); return
                // Task.FromResult((int)obj.SelectIntToken("id").Value); with default return
                // Task.FromResult(-1);. TypeScript gives const result = response.body['id'] as
                // number; and leaves the default empty.
                string selectCode = "";
                string defaultValue = "";
                // Analyse Result
                if (!postRelationAttr.IsArrayResult)
                {
                    if ((postRelationAttr.ResultType == typeof(Int16)) || (postRelationAttr.ResultType == typeof(int)) || (postRelationAttr.ResultType == typeof(Int16)) || postRelationAttr.ResultType == typeof(Int32) )
                    {
                        if (language == CS)
                        {
                            if (!string.IsNullOrEmpty(postRelationAttr.ResultFieldId))
                            {
                                selectCode += "var obj = JObject.Parse(response.Body);\r\n";
                                selectCode += "return Task.FromResult((" + outputSubtype + ")obj.SelectIntToken(\"" + postRelationAttr.ResultFieldId + "\").Value);";
                            }
                            else
                            {
                                selectCode = "return Task.FromResult((" + outputSubtype + ")int.Parse(response.Body));";
                            }

                            defaultValue = "return Task.FromResult(-1);";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(postRelationAttr.ResultFieldId))
                            {
                                selectCode = "const result = response.body['" + postRelationAttr.ResultFieldId + "'] as number;";
                            }
                            else
                            {
                                selectCode = "const result = response.body as number;";
                            }
                        }
                    }
                    else if (postRelationAttr.ResultType == typeof(Guid))
                    {
                        if (language == CS)
                        {
                            if (!string.IsNullOrEmpty(postRelationAttr.ResultFieldId))
                            {
                                selectCode += "var obj = JObject.Parse(response.Body);\r\n";
                                selectCode += "return Task.FromResult(obj.SelectGuidToken(\"" + postRelationAttr.ResultFieldId + "\").Value);";
                            }
                            else
                            {
                                selectCode = "return Task.FromResult(Guid.Parse(response.Body));";
                            }

                            defaultValue = "return Task.FromResult(Guid.Empty);";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(postRelationAttr.ResultFieldId))
                            {
                                // Guid fields are lowercased before Guid.parse.
                                selectCode = "const result = Guid.parse((response.body['" + postRelationAttr.ResultFieldId + "'] as string).toLowerCase());";
                            }
                            else
                            {
                                selectCode = "const result = response.body as string;";
                            }
                        }
                    }
                    else if (postRelationAttr.ResultType == typeof(bool))
                    {
                        if (language == CS)
                        {
                            if (!string.IsNullOrEmpty(postRelationAttr.ResultFieldId))
                            {
                                selectCode += "var obj = JObject.Parse(response.Body);\r\n";
                                selectCode += "return Task.FromResult(obj.SelectBoolToken(\"" + postRelationAttr.ResultFieldId + "\").Value);";
                            }
                            else
                            {
                                selectCode = "return Task.FromResult(bool.Parse(response.Body));";
                            }

                            defaultValue = "return Task.FromResult(false);";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(postRelationAttr.ResultFieldId))
                            {
                                selectCode = "const result = response.body['" + postRelationAttr.ResultFieldId + "'] as boolean;";
                            }
                            else
                            {
                                selectCode = "const result = response.body as boolean;";
                            }
                        }
                    }
                    else if (postRelationAttr.ResultType == typeof(string))
                    {
                        if (language == CS)
                        {
                            if (!string.IsNullOrEmpty(postRelationAttr.ResultFieldId))
                            {
                                selectCode += "var obj = JObject.Parse(response.Body);\r\n";
                                selectCode += "return Task.FromResult(obj.SelectStringToken(\"" + postRelationAttr.ResultFieldId + "\").Value);";
                            }
                            else
                            {
                                selectCode = "return Task.FromResult(response.Body);";
                            }

                            defaultValue = "return Task.FromResult<string>(null);";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(postRelationAttr.ResultFieldId))
                            {
                                selectCode = "const result = response.body['" + postRelationAttr.ResultFieldId + "'] as string;";
                            }
                            else
                            {
                                selectCode = "const result = response.body as string;";
                            }
                        }
                    }
                    else if (postRelationAttr.ResultType == typeof(JObject))
                    {
                        if (language == CS)
                        {
                            selectCode += "var obj = JObject.Parse(response.Body);\r\n";
                            selectCode += "return Task.FromResult(obj);";

                            defaultValue = "return Task.FromResult<" + outputSubtype + ">(null);";
                        }
                        else
                        {
                            selectCode = "const result = response.body;";
                        }
                    }
                    else if (postRelationAttr.ResultType == typeof(JArray))
                    {
                        if (language == CS)
                        {
                            if (!string.IsNullOrEmpty(postRelationAttr.ResultFieldId))
                            {
                                selectCode += "var obj = JObject.Parse(response.Body);\r\n";
                                selectCode += "return Task.FromResult(obj.SelectJArrayToken(\"" + postRelationAttr.ResultFieldId + "\").Value);";
                            }
                            else
                            {
                                selectCode = "return Task.FromResult(response);";
                            }

                            defaultValue = "return Task.FromResult<" + outputSubtype + ">(null);";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(postRelationAttr.ResultFieldId))
                            {
                                selectCode = "const result = response.body['" + postRelationAttr.ResultFieldId + "'] as Array<any>;";
                            }
                            else
                            {
                                selectCode = "const result = response.body as Array<any>;";
                            }
                        }
                    }
                    else if (postRelationAttr.ResultType.IsSubclassOf(typeof(RestParameter)))
                    {
                        // Parameter-object results are built as a new instance filled by
                        // LoadFields from the response; C# returns it as the interface type.
                        if (language == CS)
                        {
                            selectCode += "var result = new " + subtype + "();\r\n";
                            selectCode += "result.LoadFields(response.Get());\r\n";
                            selectCode += "return Task.FromResult(result as " + outputSubtype + ");";

                            defaultValue = "return Task.FromResult<" + outputSubtype + ">(null);";
                        }
                        else
                        {
                            selectCode += "const result = new " + subtype + "();\r\n";
                            selectCode += "result.loadFields(response.body);\r\n";
                            defaultValue = "";
                        }
                    }
                    else
                    {
                        // Other result types return the response itself in C#, with default(T) as
                        // the fallback.
                        if (language == CS)
                        {
                            selectCode = "return Task.FromResult(response);";
                            defaultValue = "return Task.FromResult<" + outputSubtype + ">(default);";
                        }
                        else
                        {
                            selectCode = "const result = response.body;";
                        }
                    }
                }
                else
                {
                    // Select code
                    if (language == CS)
                    {
                        // Array results loop over a JSON array, taken from ResultFieldId or from
                        // the whole body, and load each entry into a new subtype instance. For
                        // example, ResultType UsersParam gives a List<IUser> filled with User
                        // objects in C#. The C# fallback throws RestResponseException with the
                        // response status code instead of returning a value.
                        selectCode = "var result = new List<" + outputSubtype +">();\r\n";

                        if (!string.IsNullOrEmpty(postRelationAttr.ResultFieldId))
                        {
                            selectCode += "var body = response.GetFieldFromResponse<JArray>(\"" + postRelationAttr.ResultFieldId + "\");";
                        }
                        else
                        {
                            selectCode += "var body = response.GetArray();\r\n";
                        }
                        selectCode += "foreach ( var entry in body )\r\n";
                        selectCode += "{\r\n";
                        selectCode += "var fo = new " + subtype + "();\r\n";
                        selectCode += "fo.LoadFields((JObject)entry);\r\n";
                        selectCode += "result.Add(fo);\r\n";
                        selectCode += "}\r\n";
                        selectCode += "return Task.FromResult<List<" + outputSubtype + ">>(result);\r\n";

                        defaultValue = "throw new RestResponseException(new RestResponse(response.StatusCode, false));";                    
                    }
                    else
                    {
                        selectCode = "const result = new Array<" + outputSubtype + ">();\r\n";

                        if (!string.IsNullOrEmpty(postRelationAttr.ResultFieldId))
                        {
                            selectCode += "const body = response.body['" + postRelationAttr.ResultFieldId + "'] as Array<any>;\r\n";
                        }
                        else
                        {
                            selectCode += "const body = response.body as Array<any>;\r\n";
                        }
                        selectCode += "for (const entry of body) {\r\n";
                        selectCode += "const fo = new " + subtype + "();\r\n";
                        selectCode += "fo.loadFields(entry);\r\n";
                        selectCode += "result.push(fo);\r\n";
                        selectCode += "}\r\n";
                        defaultValue = "";
                    }
                }

                // The template is PostRelation with Interface and WithParam suffixes as needed,
                // for example "PostRelationWithParamTS" once the language ending is added.
                templateName = interfaceOnly ? "PostRelationInterface" : "PostRelation";
                if (postRelationAttr.BodyType != null || postRelationAttr.RelationKeyFieldType != null)
                {
                    templateName += "WithParam";
                }

                // Removes the final line break, such as the \r\n after the last line of the array
                // code, so the placeholder's surrounding template text follows directly.
                selectCode = selectCode.TrimEnd('\n').TrimEnd('\r');
                param.Add(new KeyValuePair<string, string>("{SELECTCODE}", selectCode));
                param.Add(new KeyValuePair<string, string>("{DEFAULTVALUE}", defaultValue));

            }
            param.Add(new KeyValuePair<string, string>("{REQUESTMETHOD}", Normalize("ExecuteRequestTransactionAsync", language)));

            return templateName;
        }
        #endregion

        #region Private

        private bool isTabStartChar(char c)
        {
            return _tabulationStartChar.Contains(c);
        }

        private bool isTabEndChar(char c)
        {
            return _tabulationEndChar.Contains(c);
        }

        /// <summary>
        /// True when the first character is in lst; null or empty data gives false.
        /// </summary>
        private bool startWith(string data, List<char> lst)
        {
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }

            foreach (var entry in lst)
            {
                if (data[0] == entry)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the last character is in lst; null or empty data gives false.
        /// </summary>
        private bool endWith(string data, List<char> lst)
        {
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }

            foreach (var entry in lst)
            {
                if (data[data.Length - 1] == entry)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A body is flattened into separate arguments only when its instance allows it through
        /// CanExpand, it has at most three properties, and no generic property has a parameter type
        /// as its first type argument. For example, Id, Name and Tags (List&lt;string&gt;) expand,
        /// while a List&lt;AddressParam&gt; property prevents it.
        /// </summary>
        private bool CanBeExpanded(RestParameter instance, Type inputType)
        {
            if(!instance.CanExpand)
            {
                return false;
            }
            if(RestParameter.RestParameterInstancesProperties[inputType].Count > 3)
            {
                // Too much params
                return false;
            }

            foreach (var prop in RestParameter.RestParameterInstancesProperties[inputType])
            {
                if (prop.PropertyInfo.PropertyType.IsGenericType)
                {
                    if ( prop.PropertyInfo.PropertyType.IsGenericType && prop.PropertyInfo.PropertyType.GenericTypeArguments[0].IsSubclassOf(typeof(RestParameter)) )
                    {
                        return false;
                    }
                }
            }

            return true;

        }
        #endregion

        List<string> CreateRestParameterOverloadAttributes( Type classType, string language )
        {
            List<string> result = new ();
            Type? baseClass;
            if (RestParameter.RestParameterOverloadTypes.TryGetValue(classType, out baseClass))
            {
                if (baseClass != null)
                {
                    if (language == TS)
                    {
                        result.Add("@RegisterFieldObjectConstructor");
                        result.Add("@RegisterFieldObjectOverload('" + baseClass.Name + "', '" + classType.Name + "')");
                    }
                }
            }

            return result;
        }

    }

    #endregion
}
