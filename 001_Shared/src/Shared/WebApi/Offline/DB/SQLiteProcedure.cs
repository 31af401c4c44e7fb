/*
 * Runs a scripted offline procedure against a local SQLite database file. The script is read from
 * the Offline folder, stripped of whole-line "--" comments, joined and split on semicolons into
 * SQLiteLine objects, with each run(...) line replaced by the lines of the named file loaded as a
 * nested procedure. Execute then walks the lines in order on one connection and one command
 * object. IF lines may jump past their paired ENDIF, SET lines write values into the caller's
 * property list, and COMMAND and SELECT lines run after name substitution, with SELECT rows
 * returned. Because the same property list is passed to every step, a value set by one line is
 * visible to all later lines and to the caller afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using SQLite;
using Shared.Helpers;
using Shared.ServiceInterfaces;
using Shared.Setup;
using Shared.Setup.Config;
using Xamarin.Forms;

namespace Shared.WebApi.Offline.DB
{
    /// <summary>
    /// Holds the parsed lines of one script file and the variable names it declares; an instance
    /// can be executed repeatedly, reloading only when needed.
    /// </summary>
    public class SQLiteProcedure
    {
        /// <summary>
        /// Text of the line currently executing; left in place when a line throws, so the error log
        /// and LastLine name the failing statement.
        /// </summary>
        private string lastLine = "";
        private string lastError = "";
        /// <summary>
        /// False for nested run(...) files, so they skip variable collection and IF/ENDIF pairing;
        /// the parent does both over the merged list.
        /// </summary>
        private bool runPostProcessing;
        private List<string> parameters = new List<string>();
        /// <summary>
        /// Names from PARAM lines and from each line's own variable list, without duplicates; any
        /// of these not supplied as a property is substituted as an empty literal.
        /// </summary>
        private List<string> variables = new List<string>();
        private List<SQLiteLine> commands = new List<SQLiteLine>();
        /// <summary>
        /// Time of the last load, compared in requiresLoad with the settings' previous-data time to
        /// detect newer offline data.
        /// </summary>
        private DateTime lastLoadDateTime = DateTime.Now;

        public string LastLine => lastLine;
        public string LastError => lastError;
        public List<string> Parameters => parameters;
        public List<string> Variables => variables;

        /// <summary>
        /// Loads the file on first access; load uses this getter on a nested procedure to pull its
        /// lines into the parent.
        /// </summary>
        public List<SQLiteLine> Commands
        {
            get
            {
                if (commands.Count == 0)
                    load();
                return commands;
            }
        }

        IFileSystem FileSystem => DependencyService.Get<IFileSystem>();

        /// <summary>
        /// Path of the SQLite database every Execute call opens.
        /// </summary>
        private string sqliteDatabase => FileSystem.Path + "/Offline" + "/offline.sql";

        private string fileName = "";

        private SettingsReader settingsReader;

        /// <summary>
        /// Only stores the file name; the file is not read until Commands or Execute needs it.
        /// </summary>
        public SQLiteProcedure(string fileName, bool runPostProcessing = true)
        {
            settingsReader = new SettingsReader(Settings.Instance);
            this.fileName = fileName;
            this.runPostProcessing = runPostProcessing;
        }

        /// <summary>
        /// Reload is needed when nothing is loaded yet, or when the offline data time in settings
        /// is later than lastLoadDateTime, i.e. data arrived after this script was parsed.
        /// </summary>
        private bool requiresLoad()
        {
            if (commands.Count == 0)
                return true;

            if (Settings.Instance.Offline.PreviousDataDateTime.HasValue)
            {
                if (Settings.Instance.Offline.PreviousDataDateTime.Value.CompareTo(lastLoadDateTime) > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds parameters, variables and commands from scratch; the timestamp is taken before
        /// reading so the next requiresLoad compares against this load.
        /// </summary>
        private void load()
        {
            parameters.Clear();
            variables.Clear();
            commands.Clear();
            lastLoadDateTime = DateTime.Now;

            string filePath = FileSystem.Path + "/Offline" + "/" + fileName;
            string fileText = FileSystem.ReadAllText(filePath);
            string cleanText = "";
            // Tabs and carriage returns are stripped and lines are joined with a space, so one
            // statement may span several file lines; only lines whose trimmed text starts with
            // "--" are dropped.
            string[] cleanLines = fileText.Split('\n');
            foreach (string cleanLine in cleanLines)
            {
                string tempLine = cleanLine.Replace("\t", "").Replace("\r", "").Replace("\n", "").Trim();
                if (!tempLine.StartsWith("--"))
                    cleanText += tempLine + " ";
            }
            // Each statement is the text between semicolons, which are removed, so SQLiteLine
            // texts carry no terminator.
            string[] commandLines = cleanText.Split(';');

            foreach (string line in commandLines)
            {
                // Matched case-insensitively anywhere in the statement; the whole statement is
                // then replaced by the nested file's lines.
                if (line.ToLower().Contains("run("))
                {
                    // Extract file name
                    string subFileName = parseSubCommandFile(line);
                    // A nested file keeps its own Variables, but its lines land in this list, so
                    // this procedure's post-processing covers them.
                    SQLiteProcedure subProcedure = new SQLiteProcedure(subFileName, false);

                    commands.AddRange(subProcedure.Commands);
                }
                else
                    commands.Add(new SQLiteLine(line.Replace("\t", "").Replace("\r", "").Replace("\n", "").Trim()));
            }

            // Remove and empty lines
            commands.RemoveAll((x) => x.Text == "");

            // Build list of variables
            if (runPostProcessing)
            {
                // Stack of open IFs: each ENDIF pairs with the most recent unpaired IF. For IF A,
                // IF B, ENDIF 1, ENDIF 2, B exits at 1 and A at 2; an ENDIF with an empty stack is
                // ignored.
                List<SQLiteLine> ifStatements = new List<SQLiteLine>();
                foreach (SQLiteLine command in commands)
                {
                    // Build list of variables
                    if (command.Type == SQLiteLineType.PARAM)
                    {
                        foreach (string parameter in command.Parameters)
                        {
                            if (!Variables.Contains(parameter))
                                Variables.Add(parameter);
                        }
                    }
                    foreach (string variable in command.Variables)
                    {
                        if (!Variables.Contains(variable))
                            Variables.Add(variable);
                    }

                    if (command.Type == SQLiteLineType.IF)
                        ifStatements.Add(command);
                    else if (command.Type == SQLiteLineType.ENDIF && ifStatements.Count > 0)
                    {
                        SQLiteLine ifStatement = ifStatements[ifStatements.Count - 1];
                        ifStatements.Remove(ifStatement);
                        ifStatement.IfStatementExit = command;
                    }
                }
            }	// End if run post processing
        }

        /// <summary>
        /// Returns the text between the first '(' and the first ')', e.g. "run(sub.sql)" gives
        /// "sub.sql".
        /// </summary>
        private string parseSubCommandFile(string line)
        {
            int startPos = line.IndexOf('(');
            int endPos = line.IndexOf(')');

            return line.Substring(startPos + 1, endPos - startPos - 1);
        }

        /// <summary>
        /// Runs all loaded lines and returns one SQLiteResult per SELECT line executed; SET lines
        /// update or append entries in properties, so the caller sees them afterwards.
        /// </summary>
        public List<SQLiteResult> Execute(User user, List<ClientOfflineProperty> properties)
        {
            writeLoggingLine("***************** " + fileName + " ********************");
            List<string> offLog = new List<string>();
            foreach (ClientOfflineProperty property in properties)
            {
                string entry = property.Parameter + " = " + property.Value;
                writeLoggingLine(entry);
                offLog.Add(entry);
            }
            writeLoggingLine("*******************************************************");

            // Only load if required
            if (requiresLoad())
                load();
            lastError = "";
            lastLine = "";

            List<SQLiteResult> results = new List<SQLiteResult>();

            try
            {
                // One connection and one reused command serve the whole run, so tables created by
                // earlier lines, including split_into_table output, are visible to later ones.
                using (SQLiteConnection connection = new SQLiteConnection(sqliteDatabase, true))
                {
                    SQLiteCommand cmd = connection.CreateCommand("");

                    // Keeps SQLite temporary tables and indices in memory for this connection.
                    cmd.CommandText = "PRAGMA temp_store = 2;";
                    cmd.ExecuteNonQuery();

                    // While set, lines are skipped up to and including this ENDIF; a null
                    // IfStatementExit means a false IF skips nothing.
                    SQLiteLine skipToLine = null;
                    foreach (SQLiteLine command in commands)
                    {
                        if (skipToLine != null)
                        {
                            if (command == skipToLine)
                                skipToLine = null;
                            continue;
                        }
                        lastLine = command.Text;
                        writeLoggingLine("L:" + lastLine);
                        switch (command.Type)
                        {
                            case SQLiteLineType.IF:
                                {
                                    // The condition is the text between the first and last spaces,
                                    // so the final word is discarded; for "IF @qty > '5' THEN",
                                    // variable is "@qty", equals ">" and expected "5" with quotes
                                    // removed.
                                    int start = command.Text.IndexOf(' ');
                                    int end = command.Text.LastIndexOf(' ');
                                    string test = command.Text.Substring(start, end - start).Trim();
                                    string variable = test.Substring(0, test.IndexOf(' '));
                                    test = test.Substring(test.IndexOf(' ') + 1);
                                    string equals = test.Substring(0, test.IndexOf(' '));
                                    test = test.Substring(test.IndexOf(' ') + 1);
                                    string expected = test.Replace("'", "");

                                    bool result = false;
                                    // The variable is substituted like a value; a declared
                                    // variable with no property becomes an empty string after
                                    // quote removal, while an unknown name stays as written.
                                    string actual = prepareCommandText(variable, properties).Replace("'", "");

                                    // "=" and "<>"/"!=" compare strings exactly; LIKE and NOTLIKE
                                    // are case-sensitive substring tests without wildcards; ">"
                                    // and "<" parse both sides as invariant-culture doubles, and a
                                    // non-numeric side throws, ending the run via the catch below.
                                    // Any other operator leaves the result false.
                                    if (equals == "=" && actual == expected)
                                        result = true;
                                    else if (equals == "<>" || equals == "!=")
                                    {
                                        if (actual != expected)
                                            result = true;
                                    }
                                    else if (equals == "LIKE" && actual.Contains(expected))
                                    {
                                        result = true;
                                    }
                                    else if (equals == "NOTLIKE" && !actual.Contains(expected))
                                    {
                                        result = true;
                                    }
                                    else if (equals == ">")
                                    {
                                        if (Convert.ToDouble(actual, CultureInfo.InvariantCulture) > Convert.ToDouble(expected, CultureInfo.InvariantCulture))
                                            result = true;
                                    }
                                    else if (equals == "<" && Convert.ToDouble(actual, CultureInfo.InvariantCulture) < Convert.ToDouble(expected, CultureInfo.InvariantCulture))
                                        result = true;

                                    // A false condition skips to the paired ENDIF, which is
                                    // skipped as well.
                                    if (!result)
                                        skipToLine = command.IfStatementExit;
                                    break;
                                }

                            case SQLiteLineType.SET:
                                {
                                    // The text after the keyword loses its final character before
                                    // splitting at the first '='; for "SET @a = 'x'" this gives
                                    // variable "@a" and value "'x", which becomes "x" once quotes
                                    // are removed.
                                    string line = command.Text.Substring(command.Text.IndexOf(' ')).Trim();
                                    line = line.Substring(0, line.Length - 1);
                                    string variable = line.Substring(0, line.IndexOf('=')).Trim();
                                    string value = line.Substring(line.IndexOf('=') + 1).Trim();

                                    // Checks are case-insensitive substring tests in this order,
                                    // so a value containing "json_" takes the JSON path even if it
                                    // also contains a SELECT.
                                    if (value.ToLower().Contains("json_"))
                                        value = performJsonFunction(value, properties);
                                    else if (value.ToLower().Contains("convert_upce"))
                                        value = performConvertUPCE(value, properties);
                                    else if (value.ToLower().Contains("split_into_table"))
                                        value = performSplitIntoTable(value, properties, cmd);
                                    else if (value.ToLower().Contains("select "))
                                    {
                                        // A SELECT value takes the first column of the first row,
                                        // or an empty string when there are no rows.
                                        cmd.CommandText = prepareSqlText(value, properties);
                                        value = "";
                                        List<Dictionary<string, object>> selectResult = cmd.ExecuteQuery();
                                        if (selectResult.Count > 0)
                                        {
                                            KeyValuePair<string, object> pair = selectResult[0].First();
                                            value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture) ?? "";
                                        }
                                    }
                                    else
                                        value = value.Replace("'", "");

                                    // Updates an existing property of the same name, otherwise
                                    // appends one, so later lines and the caller see the new
                                    // value.
                                    ClientOfflineProperty existing = properties.FirstOrDefault(x => x.Parameter == variable);
                                    if (existing != null)
                                        existing.Value = value;
                                    else
                                        properties.Add(new ClientOfflineProperty(variable, value, true));
                                    break;
                                }

                            case SQLiteLineType.COMMAND:
                                {
                                    // Rows or counts from non-query statements are discarded.
                                    cmd.CommandText = prepareSqlText(command.Text, properties);
                                    cmd.ExecuteNonQuery();
                                }
                                break;

                            case SQLiteLineType.SELECT:
                                {
                                    // Each row is a column-to-value dictionary; the result is
                                    // tagged with the table named after FROM in the substituted
                                    // text.
                                    cmd.CommandText = prepareSqlText(command.Text, properties);

                                    List<Dictionary<string, object>> result = cmd.ExecuteQuery();
                                    SQLiteResult sqlResults = new SQLiteResult();
                                    sqlResults.TableName = parseTableName(cmd.CommandText);
                                    for (int k = 0; k < result.Count; k++)
                                        sqlResults.Add(result[k]);

                                    results.Add(sqlResults);
                                }
                                break;
                        }
                    }

                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
                writeLoggingLine("ERROR: " + ex.Message + " at line:" + LastLine);
            }

            // The summary is sent only when the offline debug log setting is on; reporting
            // failures are swallowed so they cannot change the returned results.
            try
            {
                if (settingsReader.OfflineDebugLog)
                {
                    List<string> offLogMessages = new List<string>();
                    offLogMessages.Add("***** BEGIN: " + fileName + " *****");
                    foreach (string entry in offLog)
                        offLogMessages.Add(entry);
                    if (!string.IsNullOrEmpty(lastError))
                        offLogMessages.Add("\tERROR: " + lastError);
                    offLogMessages.Add("*****   END: " + fileName + " *****");
                    offLogMessages.Add("");

                    WebApiOfflineV2 logWebApi = new WebApiOfflineV2();
                    logWebApi.ReportOfflineCallLogs(user, offLogMessages);
                }
            }
            catch { }

            return results;
        }

        /// <summary>
        /// Returns the word after the first "from" in any case, skipping "from" and one following
        /// character, up to the next space or ';'. "SELECT a FROM items WHERE x" gives "items"; if
        /// the name ends the text with neither, the result is empty.
        /// </summary>
        private string parseTableName(string query)
        {
            int pos = query.ToLower().IndexOf("from");
            if (pos < 0)
                return "";
            string newTemp = query.Substring(pos + 5);
            pos = newTemp.IndexOf(' ');
            if (pos < 0)
                pos = newTemp.IndexOf(';');
            if (pos < 0)
                return "";
            return newTemp.Substring(0, pos);
        }

        /// <summary>
        /// Appends a timestamped line to offlinelog.txt under the app path; file errors are ignored
        /// so logging never interrupts execution.
        /// </summary>
        private void writeLoggingLine(string text)
        {
            try
            {
                IFileSystem fileSystem = DependencyService.Get<IFileSystem>();

                fileSystem.AppendLine(fileSystem.Path + "/offlinelog.txt", DateTime.Now.ToString() + "\t-\t" + text);
            }
            catch { }
        }

        private string performSplitIntoTable(string text, List<ClientOfflineProperty> properties, SQLiteCommand cmd)
        {
            int start = text.IndexOf('(');
            int end = text.LastIndexOf(')');

            string inner = text.Substring(start + 1, end - start - 1);

            List<string> items = splitContained(inner, ',');
            if (items.Count < 3)
                return "0";
            string fullText = items[0];
            string tempTable = items[1];
            string splitter = items[2];

            // All quotes are removed from the substituted source text, so inserted items contain
            // none.
            fullText = prepareCommandText(fullText, properties).Replace("'", "");

            cmd.CommandText = "DROP TABLE IF EXISTS " + tempTable;
            cmd.ExecuteNonQuery();
            cmd.CommandText = "CREATE TABLE " + tempTable + " (Value nvarchar(100))";
            cmd.ExecuteNonQuery();


            // Empty pieces are dropped and each piece is trimmed before insertion, so the returned
            // count matches the rows inserted.
            string[] split = fullText.Split(new string[] { splitter }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in split)
            {
                cmd.CommandText = "INSERT INTO " + tempTable + " (Value) VALUES ('" + item.Trim() + "')";
                cmd.ExecuteNonQuery();
            }

            return split.Length.ToString();
        }

        /// <summary>
        /// The lookahead allows a split only where an even number of single quotes follows, i.e.
        /// outside quoted text; every quote is then removed. "a,'b,c',d" yields "a", "b,c" and "d".
        /// </summary>
        private List<string> splitContained(string text, char split)
        {
            List<string> splitList = new List<string>();
            foreach (string part in Regex.Split(text, split.ToString() + "(?=(?:[^']*'[^']*')*(?![^']*'))"))
            {
                splitList.Add(part.Replace("'", ""));
            }
            return splitList;
        }

        /// <summary>
        /// Expands an 8-character UPC-E code into a 12-digit UPC-A code; any other length is
        /// returned unchanged after substitution and quote removal. The incoming check digit is
        /// dropped and a new one computed.
        /// </summary>
        string performConvertUPCE(string text, List<ClientOfflineProperty> properties)
        {
            string function = text.Substring(0, text.IndexOf('(')).ToLower();
            string inner = text.Substring(text.IndexOf('(') + 1);
            inner = inner.Substring(0, inner.Length - 1);
            string toConvert = "";
            string format = "";
            if (inner.Contains(","))
            {
                toConvert = inner.Substring(0, inner.IndexOf(',')).Trim();
                format = inner.Substring(inner.IndexOf(',') + 1).Trim();
                format = format.Substring(1, format.Length - 2);
            }
            else
            {
                toConvert = inner;
            }

            toConvert = prepareCommandText(toConvert, properties).Replace("'", "");
            if (toConvert.Length != 8)
                return toConvert;

            // Characters two to seven carry the six payload digits; the last of them picks how
            // they are spread over the manufacturer and product parts.
            string mid = toConvert.Substring(1, 6);
            string temp1 = mid.Substring(0, 1);
            string temp2 = mid.Substring(1, 1);
            string temp3 = mid.Substring(2, 1);
            string temp4 = mid.Substring(3, 1);
            string temp5 = mid.Substring(4, 1);
            string prodCode = mid.Substring(5, 1);
            string mf = "";
            string pf = "";

            // Payload ending 0, 1 or 2: manufacturer is the first two digits, that digit and "00";
            // product is "00" and digits three to five.
            if (prodCode == "0")
            {
                mf = temp1 + temp2 + prodCode + "00";
                pf = "00" + temp3 + temp4 + temp5;
            }
            else if (prodCode == "1")
            {
                mf = temp1 + temp2 + prodCode + "00";
                pf = "00" + temp3 + temp4 + temp5;
            }
            else if (prodCode == "2")
            {
                mf = temp1 + temp2 + prodCode + "00";
                pf = "00" + temp3 + temp4 + temp5;
            }
            else if (prodCode == "3")
            {
                // Payload ending 3: manufacturer is the first three digits and "00"; product is
                // "000" and digits four and five.
                mf = temp1 + temp2 + temp3 + "00";
                pf = "000" + temp4 + temp5;
            }
            else if (prodCode == "4")
            {
                // Payload ending 4: manufacturer is the first four digits and "0"; product is
                // "0000" and digit five.
                mf = temp1 + temp2 + temp3 + temp4 + "0";
                pf = "0000" + temp5;
            }
            else
            {
                // Payload ending 5 to 9: manufacturer is the first five digits; product is "0000"
                // and that last digit. For "01234565" this gives "01234500006" before the check
                // digit.
                mf = temp1 + temp2 + temp3 + temp4 + temp5;
                pf = "0000" + prodCode;
            }
            string masterMessage = toConvert.Substring(0, 1) + mf + pf;

            // Continuing the example, odd positions sum to 12 and even to 9, 84 + 81 = 165, check
            // digit 5, result "012345000065".
            string check = CalcCheckDigit(masterMessage);
            return masterMessage + check;
        }

        /// <summary>
        /// This function will output the check digit char not ACSII number
        /// </summary>
        /// <param name="strMsg"></param>
        /// <returns></returns>
        private string CalcCheckDigit(string strMsg)
        {
            // Reads exactly the first eleven characters, each of which must be a digit or
            // Convert.ToInt32 throws; odd positions weigh 7 and even 9.
            int dMsg = 0;
            for (int i = 1; i <= 11; i++)
            {
                string temp = strMsg.Substring(i - 1, 1);
                if (isOdd(i))
                {
                    dMsg = dMsg + Convert.ToInt32(temp) * 7;
                }
                else
                {
                    dMsg = dMsg + Convert.ToInt32(temp) * 9;
                }
            }
            // Since 7 and 9 are congruent to -3 and -1 modulo 10, this remainder equals the usual
            // UPC check digit (10 minus the 3-and-1 weighted sum, modulo 10); adding 48 maps 0-9
            // to '0'-'9'.
            dMsg = dMsg % 10 + 48;
            return (((char)dMsg)).ToString();
        }
        private bool isEven(int y)
        {
            if (y % 2 == 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        private bool isOdd(int y)
        {
            return !isEven(y);
        }

        /// <summary>
        /// Splits the call at the first comma into the JSON argument and a search argument whose
        /// first and last characters are removed. The JSON argument is a property name, so commas
        /// in the data do not affect the split; after substitution its surrounding quotes are
        /// stripped before parsing.
        /// </summary>
        string performJsonFunction(string text, List<ClientOfflineProperty> properties)
        {
            string result = "";
            string function = text.Substring(0, text.IndexOf('(')).ToLower();
            string inner = text.Substring(text.IndexOf('(') + 1);
            inner = inner.Substring(0, inner.Length - 1);
            string json = "";
            string search = "";
            if (inner.Contains(","))
            {
                json = inner.Substring(0, inner.IndexOf(','));
                search = inner.Substring(inner.IndexOf(',') + 1).Trim();
                search = search.Substring(1, search.Length - 2).Trim();
            }
            else
            {
                json = inner;
            }

            json = prepareCommandText(json, properties);

            JObject jObject = null;
            JArray jArray = null;
            try
            {
                // Text starting with '[' is parsed as an array whose first element becomes
                // jObject; parse or cast failures are ignored, leaving whichever of jArray and
                // jObject was already set.
                string jsonSegment = json.Substring(1, json.Length - 2);
                if (jsonSegment.StartsWith("["))
                {
                    jArray = JArray.Parse(jsonSegment);
                    if (jArray.Count > 0)
                    {
                        jObject = (JObject)jArray[0];
                    }
                }
                else
                {
                    jObject = JObject.Parse(jsonSegment);
                }
            }
            catch { }

            switch (function)
            {
                case "json_extract":
                    {
                        if (jObject != null)
                        {
                            // Search should just be a property of the first line
                            string index = search.Substring(0, search.IndexOf('.')).Replace("$", "").Replace("[", "").Replace("]", "");
                            string prop = search.Substring(search.IndexOf('.') + 1);

                            if (index == "" || index == "0")
                                result = jObject[prop]?.ToString() ?? "";
                            else if (jArray != null)
                            {
                                int i = 0;
                                int.TryParse(index, out i);
                                if (i < jArray.Count)
                                    result = ((JObject)jArray[i])[prop]?.ToString() ?? "";
                            }
                        }
                        break;
                    }

                case "json_contains":
                    {
                        if (jObject != null || jArray != null)
                        {
                            // Only the first property of the search object is used; the result is
                            // "1" when any array element, or the single object, has a property of
                            // that name whose string value matches exactly, otherwise "0".
                            JObject searchJson = JObject.Parse(search);
                            // Get line property name and value to match
                            string lineName = "";
                            string lineValue = "";
                            foreach (JProperty property in searchJson.Properties())
                            {
                                lineName = property.Name;
                                lineValue = property.Value?.ToString() ?? "";
                                break;
                            }

                            result = "0";
                            if (jArray != null)
                            {
                                foreach (JToken jToken in jArray)
                                {
                                    foreach (JProperty property in ((JObject)jToken).Properties())
                                    {
                                        if (lineName == property.Name)
                                        {
                                            if (lineValue == (property.Value?.ToString() ?? ""))
                                            {
                                                result = "1";
                                                break;
                                            }
                                        }
                                    }
                                    if (result == "1")
                                        break;
                                }
                            }
                            else
                            {
                                foreach (JProperty property in jObject.Properties())
                                {
                                    if (lineName == property.Name)
                                    {
                                        if (lineValue == (property.Value?.ToString() ?? ""))
                                        {
                                            result = "1";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else result = "0";
                        break;
                    }

                case "json_length":
                    {
                        // Array element count, "1" for a single object, "0" when nothing parsed.
                        if (jArray != null)
                            result = jArray.Count.ToString() ?? "";
                        else if (jObject != null)
                            result = "1";
                        else
                            result = "0";

                        break;
                    }

                case "json_get":
                    {
                        result = "";
                        if (jArray != null)
                        {
                            // "$[1]" selects element 1; elements must be plain values, and an
                            // index past the end leaves the result empty.
                            string lineNumb = search.Replace("$", "").Replace("[", "").Replace("]", "");
                            int pos = 0;
                            int.TryParse(lineNumb, out pos);
                            if (pos < jArray.Count)
                                result = ((JValue)jArray[pos]).Value.ToString();
                        }
                        break;
                    }

                case "json_search":
                    {
                        // Requires a second comma-separated part; the result is the JSON text of
                        // the last array element with any property value equal, ignoring case, to
                        // that part, or empty if none match.
                        string[] split = search.Split(new char[] { ',' });
                        string lineNumb = split[0].Replace("'", "").Trim();
                        string lineValue = split[1].Replace("'", "").Trim();
                        if (jArray != null)
                        {
                            foreach (JToken jToken in jArray)
                            {
                                JObject obj = (JObject)jToken;
                                foreach (JProperty property in obj.Properties())
                                {
                                    if (property.Value.ToString().ToLower() == lineValue.ToLower())
                                        result = obj.ToString();
                                }
                            }
                        }

                        break;
                    }
            }

            // Unknown function names fall through with an empty result.
            return result;
        }

        private string prepareCommandText(string command, List<ClientOfflineProperty> properties)
        {
            // Longer names go first, so "@item" does not replace the start of "@itemnumber".
            foreach (ClientOfflineProperty property in properties.OrderByDescending(x => x.Parameter.Length))
            {
                command = command.Replace(property.Parameter, "'" + property.Value + "'");
            }

            foreach (string variable in Variables.OrderByDescending(x => x.Length))
            {
                command = command.Replace(variable, "''");
            }

            return command;
        }

        /// <summary>
        /// Same substitution as prepareCommandText, but for SQL: embedded quotes are doubled and a
        /// null value becomes an empty literal, so O'Brien becomes 'O''Brien'.
        /// </summary>
        private string prepareSqlText(string command, List<ClientOfflineProperty> properties)
        {
            foreach (ClientOfflineProperty property in properties.OrderByDescending(x => x.Parameter.Length))
            {
                command = command.Replace(property.Parameter, "'" + ("" + property.Value).Replace("'", "''") + "'");
            }

            // Declared variables never supplied as properties become an empty string literal so
            // the statement still parses.
            foreach (string variable in Variables.OrderByDescending(x => x.Length))
            {
                command = command.Replace(variable, "''");
            }

            return command;
        }
    }
}
