/*
 * Wraps one line of a SQL-like script and classifies it by its leading keyword. It also pulls out
 * the names declared on a "param" line and every "@" variable the line mentions. Type, Parameters
 * and Variables are each worked out on first read and cached, so later changes to the inputs are
 * not seen. Text is fixed by the constructor.
 */
using System;
using System.Collections.Generic;

namespace Shared.WebApi.Offline.DB
    {
    public class SQLiteLine
        {
        string text = "";
        public SQLiteLine(string text)
            {
            // An empty input keeps text as "" with no semicolon, and such a line later classifies
            // as COMMAND.
            if (text == "")
                return;
            this.text = text;
            // Non-empty lines always end in ";", so "set @a = 1" becomes "set @a = 1;";
            // extractVariable relies on this.
            if (!this.text.EndsWith(";"))
                this.text += ";";
            }
        SQLiteLineType type = SQLiteLineType.UNKNOWN;
        public SQLiteLineType Type
            {
            get
                {
                // Checks run in this order on lowercased text and stop at the first match. An "if"
                // line without " then" and a "select" containing "into" both fall through to
                // COMMAND.
                if (type == SQLiteLineType.UNKNOWN)
                    {
                    string lower = text.ToLower();
                    if (lower.StartsWith("param "))
                        type = SQLiteLineType.PARAM;
                    else if (lower.StartsWith("set "))
                        type = SQLiteLineType.SET;
                    else if (lower.StartsWith("if ") && lower.Contains(" then"))
                        type = SQLiteLineType.IF;
                    else if (lower.StartsWith("end if"))
                        type = SQLiteLineType.ENDIF;
                    else if (lower.StartsWith("select ") && !lower.Contains("into"))
                        type = SQLiteLineType.SELECT;
                    else
                        type = SQLiteLineType.COMMAND;
                    }
                return type;
                }
            }
        public string Text
            {
            get { return text; }
            }
        List<string> parameters;
        public List<string> Parameters
            {
            get
                {
                // Non-PARAM lines return null. "PARAM @A, @b;" becomes "@a, @b" after dropping the
                // keyword and semicolons, then splits into "@a" and "@b", lowercased and trimmed.
                if (parameters == null && Type==SQLiteLineType.PARAM)
                    {
                    parameters = new List<string>();
                    string[] array = text.ToLower().Substring("param".Length).Replace(";","").Trim().Split(',');
                    foreach (string item in array)
                        parameters.Add((item.Trim()));
                    }
                return parameters;
                }
            }
        List<string> variables;
        public List<string> Variables
            {
            get
                {
                // Variables are lowercased and kept once, in order of first appearance. "set @A =
                // @b + @a;" gives "@a" then "@b". Each pass removes one "@", so the loop ends.
                if (variables == null)
                    {
                    variables = new List<string>();
                    string work = Text;
                    while (work.Contains("@"))
                        {
                        string var = extractVariable(ref work);
                        if (!variables.Contains(var.ToLower()))
                            variables.Add(var.ToLower());
                        }
                    }
                return variables;
                }
            }
        /// <summary>
        /// Returns the first "@" name in command, then cuts command to start at the delimiter that
        /// ended it, leaving the rest for the next call.
        /// </summary>
        string extractVariable(ref string command)
            {
            int index = command.IndexOf('@');
            // The name ends at the earliest of these delimiters or operators after the "@".
            // Example: "(@x)" and "@x=1" give "@x".
            int[] i = { command.IndexOf('\t', index), command.IndexOf('\r', index), command.IndexOf('\n', index), command.IndexOf(' ', index), command.IndexOf(';', index), command.IndexOf(',', index), command.IndexOf(')', index),
                command.IndexOfAny("=<>!+-*/%|".ToCharArray(), index) };
            // Keeps the smallest non-negative position, so the name ends at whichever delimiter
            // comes first.
            int next = -1;
            foreach (int ii in i)
                if (ii > -1)
                    if (ii < next || next < 0)
                        next = ii;
            // The ";" added by the constructor makes sure a delimiter is found. The "@" is not a
            // delimiter, so next is always greater than index.
            string returned = command.Substring(index, next - index);
            command = command.Substring(next);
            return returned;
            }
        /// <summary>
        /// A public link to another line; nothing in this class sets or reads it.
        /// </summary>
        public SQLiteLine IfStatementExit;
        }
    }
