// Stand-in for the ArabicSupport text fixer the game uses: a small working replacement (contextual forms, lam-alef, tashkeel, Hindu digits, visual order).
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
	public class ArabicFixer
	{
		// Letter, then its isolated, final, initial and medial presentation forms (0 = no such form).
		// No final form = non-joining (U); no initial form = right-joining (R); all four = dual-joining (D).
		static readonly int[] FormTable = {
			0x0621, 0xFE80, 0, 0, 0,                  // hamza (U)
			0x0622, 0xFE81, 0xFE82, 0, 0,             // alef with madda (R)
			0x0623, 0xFE83, 0xFE84, 0, 0,             // alef with hamza above (R)
			0x0624, 0xFE85, 0xFE86, 0, 0,             // waw with hamza (R)
			0x0625, 0xFE87, 0xFE88, 0, 0,             // alef with hamza below (R)
			0x0626, 0xFE89, 0xFE8A, 0xFE8B, 0xFE8C,   // yeh with hamza
			0x0627, 0xFE8D, 0xFE8E, 0, 0,             // alef (R)
			0x0628, 0xFE8F, 0xFE90, 0xFE91, 0xFE92,   // beh
			0x0629, 0xFE93, 0xFE94, 0, 0,             // teh marbuta (R)
			0x062A, 0xFE95, 0xFE96, 0xFE97, 0xFE98,   // teh
			0x062B, 0xFE99, 0xFE9A, 0xFE9B, 0xFE9C,   // theh
			0x062C, 0xFE9D, 0xFE9E, 0xFE9F, 0xFEA0,   // jeem
			0x062D, 0xFEA1, 0xFEA2, 0xFEA3, 0xFEA4,   // hah
			0x062E, 0xFEA5, 0xFEA6, 0xFEA7, 0xFEA8,   // khah
			0x062F, 0xFEA9, 0xFEAA, 0, 0,             // dal (R)
			0x0630, 0xFEAB, 0xFEAC, 0, 0,             // thal (R)
			0x0631, 0xFEAD, 0xFEAE, 0, 0,             // reh (R)
			0x0632, 0xFEAF, 0xFEB0, 0, 0,             // zain (R)
			0x0633, 0xFEB1, 0xFEB2, 0xFEB3, 0xFEB4,   // seen
			0x0634, 0xFEB5, 0xFEB6, 0xFEB7, 0xFEB8,   // sheen
			0x0635, 0xFEB9, 0xFEBA, 0xFEBB, 0xFEBC,   // sad
			0x0636, 0xFEBD, 0xFEBE, 0xFEBF, 0xFEC0,   // dad
			0x0637, 0xFEC1, 0xFEC2, 0xFEC3, 0xFEC4,   // tah
			0x0638, 0xFEC5, 0xFEC6, 0xFEC7, 0xFEC8,   // zah
			0x0639, 0xFEC9, 0xFECA, 0xFECB, 0xFECC,   // ain
			0x063A, 0xFECD, 0xFECE, 0xFECF, 0xFED0,   // ghain
			0x0640, 0x0640, 0x0640, 0x0640, 0x0640,   // tatweel (join causing, shape unchanged)
			0x0641, 0xFED1, 0xFED2, 0xFED3, 0xFED4,   // feh
			0x0642, 0xFED5, 0xFED6, 0xFED7, 0xFED8,   // qaf
			0x0643, 0xFED9, 0xFEDA, 0xFEDB, 0xFEDC,   // kaf
			0x0644, 0xFEDD, 0xFEDE, 0xFEDF, 0xFEE0,   // lam
			0x0645, 0xFEE1, 0xFEE2, 0xFEE3, 0xFEE4,   // meem
			0x0646, 0xFEE5, 0xFEE6, 0xFEE7, 0xFEE8,   // noon
			0x0647, 0xFEE9, 0xFEEA, 0xFEEB, 0xFEEC,   // heh
			0x0648, 0xFEED, 0xFEEE, 0, 0,             // waw (R)
			0x0649, 0xFEEF, 0xFEF0, 0xFBE8, 0xFBE9,   // alef maksura (D in Unicode; initial/medial from Forms-A)
			0x064A, 0xFEF1, 0xFEF2, 0xFEF3, 0xFEF4,   // yeh
			0x067E, 0xFB56, 0xFB57, 0xFB58, 0xFB59,   // peh
			0x0686, 0xFB7A, 0xFB7B, 0xFB7C, 0xFB7D,   // tcheh
			0x0698, 0xFB8A, 0xFB8B, 0, 0,             // jeh (R)
			0x06A9, 0xFB8E, 0xFB8F, 0xFB90, 0xFB91,   // keheh
			0x06AF, 0xFB92, 0xFB93, 0xFB94, 0xFB95,   // gaf
			0x06CC, 0xFBFC, 0xFBFD, 0xFBFE, 0xFBFF,   // farsi yeh
		};

		// Alef variants that form a ligature after lam, with the isolated ligature (final = +1).
		static readonly int[] LamAlef = { 0x0622, 0xFEF5, 0x0623, 0xFEF7, 0x0625, 0xFEF9, 0x0627, 0xFEFB };

		const string Mirrored = "()[]{}<>«»";
		const string CommonSeparators = ".,:/";      // join numbers when single and between digits
		const string NumberTerminators = "%#$°٪‰€£"; // stick to European numbers next to them

		enum Dir { R, L, EN, AN, N }

		static Dictionary<char, int> formIndex;

		public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
		{
			if (string.IsNullOrEmpty(str)) {
				return "";
			}
			if (formIndex == null) {
				Dictionary<char, int> index = new Dictionary<char, int>();
				for (int i = 0; i < FormTable.Length; i += 5) {
					index[(char)FormTable[i]] = i;
				}
				formIndex = index;
			}
			if (useHinduNumbers) {
				StringBuilder digits = new StringBuilder(str.Length);
				foreach (char c in str) {
					digits.Append(c >= '0' && c <= '9' ? (char)(0x0660 + c - '0') : c);
				}
				str = digits.ToString();
			}
			string[] lines = str.Split('\n');
			for (int i = 0; i < lines.Length; i++) {
				lines[i] = FixLine(lines[i], showTashkeel);
			}
			return string.Join("\n", lines);
		}

		static string FixLine(string line, bool showTashkeel)
		{
			bool hasArabic = false;
			foreach (char c in line) {
				if (IsArabicLetter(c)) {
					hasArabic = true;
					break;
				}
			}
			if (!hasArabic) {
				return line;
			}
			string cr = "";
			if (line.EndsWith("\r")) {
				cr = "\r";
				line = line.Substring(0, line.Length - 1);
			}
			if (!showTashkeel) {
				StringBuilder kept = new StringBuilder(line.Length);
				foreach (char c in line) {
					if (!IsTashkeel(c)) {
						kept.Append(c);
					}
				}
				line = kept.ToString();
			}
			List<string> clusters = Shape(line);
			return Reorder(clusters) + cr;
		}

		// Picks presentation forms in logical order; each cluster is one base character plus its marks.
		static List<string> Shape(string s)
		{
			List<string> clusters = new List<string>();
			bool prevJoins = false; // the previous base character joins towards this one
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (IsMark(c)) {
					if (clusters.Count > 0) {
						clusters[clusters.Count - 1] += c;
					} else {
						clusters.Add(c.ToString());
					}
					continue;
				}
				int row;
				if (!formIndex.TryGetValue(c, out row)) {
					clusters.Add(c.ToString());
					prevJoins = false;
					continue;
				}
				StringBuilder marks = new StringBuilder();
				int next = i + 1;
				while (next < s.Length && IsMark(s[next])) {
					marks.Append(s[next++]);
				}
				char following = next < s.Length ? s[next] : '\0';
				if (c == '\u0644') {
					int ligature = LamAlefFor(following);
					if (ligature != 0) {
						next++;
						while (next < s.Length && IsMark(s[next])) {
							marks.Append(s[next++]);
						}
						clusters.Add((char)(prevJoins ? ligature + 1 : ligature) + marks.ToString());
						prevJoins = false;
						i = next - 1;
						continue;
					}
				}
				bool dual = FormTable[row + 3] != 0;
				bool joinsRight = FormTable[row + 2] != 0 && prevJoins;
				int followingRow;
				bool joinsLeft = dual && formIndex.TryGetValue(following, out followingRow) && FormTable[followingRow + 2] != 0;
				int form = joinsRight ? (joinsLeft ? 4 : 2) : (joinsLeft ? 3 : 1);
				clusters.Add((char)FormTable[row + form] + marks.ToString());
				prevJoins = dual;
				i = next - 1;
			}
			return clusters;
		}

		// A simplified Unicode bidi pass for a right-to-left line, then the reversal into visual order.
		static string Reorder(List<string> clusters)
		{
			int n = clusters.Count;
			Dir[] dir = new Dir[n];
			for (int i = 0; i < n; i++) {
				dir[i] = Classify(clusters[i][0]);
			}
			// Single separators between digits, and terminators such as % next to European digits, join the number.
			for (int i = 1; i < n - 1; i++) {
				char c = clusters[i][0];
				bool between = dir[i - 1] == dir[i + 1] && (dir[i - 1] == Dir.EN || dir[i - 1] == Dir.AN);
				if (dir[i] == Dir.N && between && (CommonSeparators.IndexOf(c) >= 0 || (dir[i - 1] == Dir.EN && (c == '+' || c == '-')))) {
					dir[i] = dir[i - 1];
				}
			}
			for (int pass = 0; pass < 2; pass++) {
				for (int i = 0; i < n; i++) {
					int j = pass == 0 ? i : n - 1 - i;
					int before = pass == 0 ? j - 1 : j + 1;
					if (dir[j] == Dir.N && NumberTerminators.IndexOf(clusters[j][0]) >= 0 && before >= 0 && before < n && dir[before] == Dir.EN) {
						dir[j] = Dir.EN;
					}
				}
			}
			// European digits that follow Latin text (and no Arabic in between) belong to that Latin run.
			Dir lastStrong = Dir.R;
			for (int i = 0; i < n; i++) {
				if (dir[i] == Dir.L || dir[i] == Dir.R) {
					lastStrong = dir[i];
				} else if (dir[i] == Dir.EN && lastStrong == Dir.L) {
					dir[i] = Dir.L;
				}
			}
			// Neutrals take the direction of their surroundings when both sides agree, else the line's (RTL).
			for (int i = 0; i < n; i++) {
				if (dir[i] != Dir.N) {
					continue;
				}
				int end = i;
				while (end < n && dir[end] == Dir.N) {
					end++;
				}
				bool leftIsL = i > 0 && dir[i - 1] == Dir.L;
				bool rightIsL = end < n && dir[end] == Dir.L;
				for (int k = i; k < end; k++) {
					dir[k] = leftIsL && rightIsL ? Dir.L : Dir.R;
				}
				i = end - 1;
			}
			// Reverse the whole line, then restore left-to-right order inside Latin and number runs.
			StringBuilder result = new StringBuilder();
			int pos = n - 1;
			while (pos >= 0) {
				if (dir[pos] == Dir.R) {
					string cluster = clusters[pos];
					int m = Mirrored.IndexOf(cluster[0]);
					if (m >= 0) {
						cluster = Mirrored[m ^ 1] + cluster.Substring(1);
					}
					result.Append(cluster);
					pos--;
					continue;
				}
				int start = pos;
				while (start > 0 && dir[start - 1] != Dir.R) {
					start--;
				}
				for (int k = start; k <= pos; k++) {
					result.Append(clusters[k]);
				}
				pos = start - 1;
			}
			return result.ToString();
		}

		static Dir Classify(char c)
		{
			if (c >= '0' && c <= '9' || c >= '\u06F0' && c <= '\u06F9') {
				return Dir.EN;
			}
			if (c >= '\u0660' && c <= '\u0669' || c == '\u066B' || c == '\u066C') {
				return Dir.AN;
			}
			if (IsArabicLetter(c) || c >= '\u0590' && c <= '\u05FF' && char.IsLetter(c)) {
				return Dir.R;
			}
			return char.IsLetterOrDigit(c) ? Dir.L : Dir.N;
		}

		static bool IsArabicLetter(char c)
		{
			return char.IsLetter(c) && (c >= '\u0600' && c <= '\u08FF' || c >= '\uFB50' && c <= '\uFDFF' || c >= '\uFE70' && c <= '\uFEFE');
		}

		static bool IsTashkeel(char c)
		{
			return c >= '\u064B' && c <= '\u0652' || c == '\u0670';
		}

		static bool IsMark(char c)
		{
			return char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.NonSpacingMark;
		}

		static int LamAlefFor(char c)
		{
			for (int i = 0; i < LamAlef.Length; i += 2) {
				if (LamAlef[i] == c) {
					return LamAlef[i + 1];
				}
			}
			return 0;
		}
	}
}
