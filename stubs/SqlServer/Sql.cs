// Stands in for SQL Server: reads T-SQL text into tokens and statements (batches, BEGIN/END, IF/ELSE).
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    enum K { Word, Quoted, Var, Str, Num, Sym }

    sealed class Tok
    {
        public K Kind; public string Text; public int Line, Pos, End;
        public bool Is(string word) { return Kind == K.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
        public bool Sym(string s) { return Kind == K.Sym && Text == s; }
        public bool IsName { get { return Kind == K.Word || Kind == K.Quoted; } }
    }

    static class Lexer
    {
        static char At(string s, int i) { return i < s.Length ? s[i] : '\0'; }
        static bool WordChar(char c) { return char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == '$' || c == '@'; }

        public static List<Tok> Lex(string s)
        {
            var r = new List<Tok>(); int i = 0, line = 1;
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '\n') { line++; i++; continue; }
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && At(s, i + 1) == '-') { while (i < s.Length && s[i] != '\n') i++; continue; }
                var t = new Tok { Line = line, Pos = i };
                if (c == '\'' || ((c == 'N' || c == 'n') && At(s, i + 1) == '\''))
                {
                    if (c != '\'') i++;
                    t.Kind = K.Str; t.Text = Quoted(s, ref i, '\'', ref line);
                }
                else if (c == '[') { t.Kind = K.Quoted; t.Text = Quoted(s, ref i, ']', ref line); }
                else if (c == '@') { int j = i + 1; while (j < s.Length && WordChar(s[j])) j++; t.Kind = K.Var; t.Text = s.Substring(i, j - i); i = j; }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(s, i + 1))))
                {
                    // Only digits and dots are taken, so 0x1F lexes as the number 0 and the word
                    // x1F, and 1e5 as 1 and e5, where SQL Server reads a binary and a float
                    // literal.
                    int j = i;
                    while (j < s.Length && (char.IsDigit(s[j]) || s[j] == '.')) j++;
                    t.Kind = K.Num; t.Text = s.Substring(i, j - i); i = j;
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    int j = i; while (j < s.Length && WordChar(s[j])) j++;
                    t.Kind = K.Word; t.Text = s.Substring(i, j - i); i = j;
                }
                else
                {
                    string two = s.Substring(i, Math.Min(2, s.Length - i));
                    t.Kind = K.Sym;
                    // A double quote is a lone symbol here, so "name" is not read as a quoted
                    // identifier the way SQL Server reads it with QUOTED_IDENTIFIER ON.
                    t.Text = Array.IndexOf(new[] { "<=", ">=", "<>", "!=" }, two) >= 0 ? two : c.ToString();
                    i += t.Text.Length;
                }
                t.End = i; r.Add(t);
            }
            return r;
        }

        static string Quoted(string s, ref int i, char close, ref int line)
        {
            var sb = new StringBuilder(); i++;
            while (true)
            {
                if (i >= s.Length) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                char c = s[i];
                if (c == close) { if (At(s, i + 1) == close) { sb.Append(c); i += 2; continue; } i++; return sb.ToString(); }
                if (c == '\n') line++;
                sb.Append(c); i++;
            }
        }
    }

    /// <summary>A statement: a leaf (its tokens), a BEGIN/END block or IF (T = condition, A = then, B = else).</summary>
    sealed class Stmt
    {
        public string Kind; public List<Tok> T; public List<Stmt> Body; public Stmt A, B; public int Line; public string Src;
    }

    sealed class Parser
    {
        readonly List<Tok> t; readonly string src; int i;

        /// <summary>
        /// WHILE, DECLARE, RETURN and other statement keywords are not listed, so without a ';'
        /// such a statement is taken into the leaf before it, while SQL Server needs no ';' there.
        /// </summary>
        static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "IF", "ELSE", "BEGIN", "END", "SET", "EXEC", "EXECUTE", "CREATE", "DROP",
            "TRUNCATE", "PRINT", "USE",
        };

        Parser(List<Tok> tokens, string source) { t = tokens; src = source; }

        public static List<Stmt> Parse(string text) { return new Parser(Lexer.Lex(text), text).List(false); }

        /// <summary>Parses tokens[start..] of text (a procedure body).</summary>
        public static List<Stmt> Parse(List<Tok> tokens, int start, string text) { return new Parser(tokens, text) { i = start }.List(false); }

        public static SqlError Syntax(Tok k)
        {
            return k == null ? new SqlError(102, "Incorrect syntax near the end of the batch.") : new SqlError(102, "Incorrect syntax near '" + k.Text + "'.") { Line = k.Line };
        }

        Tok At(int j) { return j < t.Count ? t[j] : null; }
        static bool Is(Tok k, string w) { return k != null && k.Is(w); }

        List<Stmt> List(bool inBlock)
        {
            var r = new List<Stmt>();
            while (true)
            {
                while (i < t.Count && t[i].Sym(";")) i++;
                if (i >= t.Count) { if (inBlock) throw Syntax(null); return r; }
                if (t[i].Is("END")) { if (!inBlock) throw Syntax(t[i]); i++; return r; }
                r.Add(One());
            }
        }

        Stmt One()
        {
            while (i < t.Count && t[i].Sym(";")) i++;
            Tok k = At(i);
            if (k == null) throw Syntax(null);
            var s = new Stmt { Line = k.Line };
            if (k.Is("BEGIN")) { i++; s.Kind = "block"; s.Body = List(true); return s; }
            if (k.Is("IF"))
            {
                i++; s.Kind = "IF"; s.T = Until(); s.A = One();
                int save = i;
                while (i < t.Count && t[i].Sym(";")) i++;
                if (Is(At(i), "ELSE")) { i++; s.B = One(); } else i = save;
                return s;
            }
            if (k.Is("ELSE") || k.Is("END")) throw Syntax(k);
            s.Kind = "leaf"; int a = i; Leaf();
            s.T = t.GetRange(a, i - a); s.Src = src.Substring(k.Pos, t[i - 1].End - k.Pos);
            return s;
        }

        /// <summary>An IF condition: tokens up to the first statement keyword outside parentheses.</summary>
        List<Tok> Until()
        {
            int a = i, depth = 0;
            for (; i < t.Count; i++)
            {
                Tok k = t[i];
                if (k.Sym("(")) depth++;
                else if (k.Sym(")")) depth--;
                else if (depth == 0 && k.Kind == K.Word && Starters.Contains(k.Text)) break;
            }
            if (i == a) throw Syntax(At(i));
            return t.GetRange(a, i - a);
        }

        /// <summary>Moves past one simple statement: it ends at ';' or the next statement keyword outside parentheses.</summary>
        void Leaf()
        {
            Tok first = t[i]; string kind = first.Text.ToUpperInvariant();
            // CREATE PROCEDURE or VIEW takes the rest of the batch even when other statements come
            // before it, where SQL Server raises an error.
            if (kind == "CREATE" && IsModule(i + 1)) { i = t.Count; return; }
            bool sawSet = false, sawBody = false; int depth = 0;
            for (i++; i < t.Count; i++)
            {
                Tok k = t[i];
                if (k.Sym("(")) { depth++; continue; }
                if (k.Sym(")")) { if (--depth < 0) throw Syntax(k); continue; }
                if (depth > 0) continue;
                if (k.Sym(";")) return;
                if (k.Kind != K.Word) continue;
                if (kind == "INSERT" && k.Is("VALUES")) sawBody = true;
                if (!Starters.Contains(k.Text)) continue;
                Tok prev = t[i - 1];
                if (k.Is("SELECT") && (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT"))) continue;
                if (kind == "INSERT" && !sawBody && k.Is("SELECT")) { sawBody = true; continue; }
                if (kind == "UPDATE" && !sawSet && k.Is("SET")) { sawSet = true; continue; }
                return;
            }
        }

        bool IsModule(int j)
        {
            Tok k = At(j);
            return Is(k, "PROCEDURE") || Is(k, "VIEW");
        }
    }
}
