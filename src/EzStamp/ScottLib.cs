/*
 * Turns free-form catalog IDs into fixed 15-character stored keys and turns stored keys back into
 * readable IDs. FormatScott uppercases the input, and GetFormatScott then strips blanks and builds
 * a mask with '#' for each digit and 'A' for every other character. It uses the leading pattern to
 * pick one of the Alpha*Check or Germ*Check layout methods. Each of these puts a leading group in
 * positions 0–4, right-aligns a digit run of up to five digits to end at position 9, and places
 * any remaining characters from position 10. FormatCustom instead splits the input into up to
 * three groups under a CustomCat template and pads each group to its width. Successful results
 * pass through MapToDB, which MapFromDB reverses, and failures are reported through the shared
 * errorMessage field, which each formatting entry point clears first.
 */
using System;
using System.Text;

namespace EzStamp
{
	/// <summary>
	/// An instance keeps the message of the most recent failed format in errorMessage. A caller
	/// formats, then reads Error or ErrorMessage before the next format call overwrites it.
	/// </summary>
	public class ScottLib
	{
		/// <summary>
		/// In FormatCustom each N marks a group of digits and each A a group begun by a non-digit,
		/// in the order the underscores show. EzStamp hands the value to FormatScott.
		/// TranslateCatalogID writes these names with ToString and matches them exactly when
		/// parsing.
		/// </summary>
		public enum CatalogType {EzStamp, N, N_A, A_N, N_A_N, A_N_A, A}

		/// <summary>
		/// Template for FormatCustom. Type chooses the grouping, and Length1 to Length3 are both
		/// the maximum and the padded widths of the first, second and third groups. Lengths for
		/// groups the type does not use are ignored.
		/// </summary>
		public struct CustomCat 
		{
			public CatalogType	Type;
			public int			Length1;
			public int			Length2;
			public int			Length3;
		}

		/// <summary>
		/// Characters accepted in an ID: ASCII digits, both letter cases and the underscore. The
		/// space is absent, so GetFormatScott removes blanks before testing, while FormatCustom
		/// rejects any blank in its input.
		/// </summary>
		private const		string	valChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_";
		/// <summary>
		/// Width of a formatted ID as three five-character fields: prefix at positions 0–4, number
		/// at 5–9 and suffix at 10–14.
		/// </summary>
		public	const		int		SCOTT_LEN = 15;
		/// <summary>
		/// Blank runs of length one to five that the check methods join around the input pieces so
		/// that the prefix, digit run and suffix land on fixed positions within SCOTT_LEN.
		/// </summary>
		private const		char	s1 = ' ';
		private const		string	s2 = "  ";
		private const		string	s3 = "   ";
		private  const		string	s4 = "    ";
		private	 const		string	s5 = "     ";
		private  const		bool	debugMode = true;

		private				string	country;
		/// <summary>
		/// Empty means the last format succeeded. It starts empty and is only ever assigned
		/// strings, so Error can test its length without a null check.
		/// </summary>
		private				string	errorMessage;

		public string ErrorMessage { get { return errorMessage; } }
		public bool   Error        { get { return errorMessage.Length > 0; } }
		public string Country      { get { return country; } set { country = value; } }

		/// <summary>
		/// Clearing errorMessage here makes Error read false before any format call.
		/// </summary>
		public ScottLib(string country)
		{
			this.country = country;
			errorMessage = string.Empty;
		}

		/// <summary>
		/// Writes the template as the type name and three lengths joined by hyphens. For example,
		/// {N_A, 4, 3, 0} gives "N_A-4-3-0", the form the other overload parses.
		/// </summary>
		public string TranslateCatalogID(CustomCat cat)
		{
			return cat.Type.ToString() + "-" + cat.Length1 + "-" + cat.Length2 + "-" + cat.Length3;
		}

		/// <summary>
		/// Parses the "Type-L1-L2-L3" form into the referenced struct, updating its fields in
		/// place.
		/// </summary>
		public void TranslateCatalogID(ref CustomCat cat, string value)
		{
			// The value needs at least four hyphen-separated segments. With fewer, indexing segs
			// throws IndexOutOfRangeException, and a non-numeric length makes int.Parse throw
			// FormatException.
			string [] segs = value.Split(new char[] {'-'});

			// An unrecognised type name leaves cat.Type as it was passed in. The matches are exact
			// and case-sensitive.
			if (segs[0].Equals("EzStamp")) cat.Type = CatalogType.EzStamp;
			if (segs[0].Equals("N"))       cat.Type = CatalogType.N;
			if (segs[0].Equals("N_A"))     cat.Type = CatalogType.N_A;
			if (segs[0].Equals("A_N"))     cat.Type = CatalogType.A_N;
			if (segs[0].Equals("N_A_N"))   cat.Type = CatalogType.N_A_N;
			if (segs[0].Equals("A_N_A"))   cat.Type = CatalogType.A_N_A;
			if (segs[0].Equals("A"))       cat.Type = CatalogType.A;

			// All three lengths are read whatever the type, and any segments beyond the fourth are
			// ignored.
			cat.Length1 = int.Parse(segs[1]);
			cat.Length2 = int.Parse(segs[2]);
			cat.Length3 = int.Parse(segs[3]);
		}

		/// <summary>
		/// True only for a 15-character stored key whose suffix field, positions 10–14 after
		/// decoding, is all blanks. A plain number such as "123", laid out as five blanks, "  123"
		/// and five blanks, qualifies. Any other length returns false without decoding.
		/// </summary>
		public bool IsMainVariety(string scott)
		{
			if (scott.Length == SCOTT_LEN)
			{
				// Decoding comes first because stored blanks are '!' while s5 holds real spaces.
				scott = MapFromDB(scott);
				return(scott.Substring(10,5).Equals(s5));
			}
			else return false;
		}

		/// <summary>
		/// Meant for mask substrings, where 'A' marks a non-digit. It returns false as soon as one
		/// 'A' occurs, so !AllDigits(part) means the part holds at least one non-digit.
		/// </summary>
		private bool AllDigits(string value)
		{
			if (value.IndexOf("A") >= 0) return false;
			else return true;
		}

		/// <summary>
		/// Reverses storage for display. MapFromDB restores the blanks and characters, then
		/// SqueezeBlanks drops all padding, so a stored key for "    C   12     " comes back as
		/// "C12".
		/// </summary>
		public string Unformat(string value)
		{
			return SqueezeBlanks(MapFromDB(value));
		}

		/// <summary>
		/// Scans the value once from left to right and assigns each character to group 1, 2 or 3.
		/// The part counter only moves forward, at the first character whose kind (digit or not)
		/// begins the next group for the template type. The group lengths are then checked, each
		/// group is padded and the groups are joined and encoded. On any error the original value
		/// is returned unencoded with ErrorMessage set.
		/// </summary>
		public string FormatCustom(string value, CustomCat template)
		{
			// Cleared first so that Error reflects only this call.
			errorMessage = string.Empty;

			// The EzStamp type ignores the template lengths completely.
			if (template.Type == CatalogType.EzStamp) return FormatScott(value);

			string 		returnValue = string.Empty;

			try 
			{	
				string		data1 = string.Empty;
				string		data2 = string.Empty;
				string		data3 = string.Empty;
				
				// Empty input fails here. A null value throws on Length and is reported by the
				// catch below.
				if (value.Length == 0)
				{
					errorMessage = "No Catalog ID value provided.";
					return value;
				}

				char	c;
				int		part = 1;

				for (int i = 0 ; i < value.Length ; i++)
				{
					c = value[i];
					// Rejects blanks and punctuation before grouping, since valChars holds
					// neither. Lowercase letters pass because this path does no uppercasing.
					if (valChars.IndexOf(c) < 0)
					{
						errorMessage = "Invalid characters in the Catalog value.";
						return value;
					}

					bool	digit;

					// Only ASCII 0–9 count as digits here; letters and the underscore take the
					// non-digit branches.
					if (c >= '0' && c <= '9')
						digit = true;
					else digit = false;

					if (digit)
					{

						// For a digit in group 1, types that begin with an A group move to group
						// 2, N-led types keep it in group 1, and the single-group A type accepts
						// it. For example, A_N on "SC12" puts "SC" in data1 and "12" in data2.
						if (part == 1)
						{
							if (template.Type == CatalogType.A_N)   {part = 2;data2 += c;}
							if (template.Type == CatalogType.A_N_A) {part = 2;data2 += c;}
							if (template.Type == CatalogType.N)     data1 += c;
							if (template.Type == CatalogType.A)     data1 += c;
							if (template.Type == CatalogType.N_A)   data1 += c;
							if (template.Type == CatalogType.N_A_N) data1 += c;
						} 
						else if (part == 2)
						{
							if (template.Type == CatalogType.A_N)   data2 += c;
							if (template.Type == CatalogType.A_N_A) data2 += c;
							if (template.Type == CatalogType.N_A)   data2 += c;
							// For N_A_N a digit after the letter group opens group 3. N_A has no
							// third group, so later digits stay in data2 with the letters.
							if (template.Type == CatalogType.N_A_N) {part = 3;data3 += c;}
						} 
						else
						{
							// Group 3 is reached only by A_N_A and N_A_N. A_N_A accepts any
							// character there.
							if (template.Type == CatalogType.A_N_A) data3 += c;
							if (template.Type == CatalogType.N_A_N) data3 += c;
						}
					} 
					else 
					{
						// For a non-digit in group 1, type N fails at once, A and the A-led types
						// keep it, and N-led types open group 2. For example, N_A_N on "12AB3"
						// gives "12", "AB" and "3".
						if (part == 1)
						{
							if (template.Type == CatalogType.A_N)   data1 += c;
							if (template.Type == CatalogType.A_N_A) data1 += c;
							if (template.Type == CatalogType.N)   {errorMessage = "Numbering format can only contain digits.";return value;}
							if (template.Type == CatalogType.A)     data1 += c;
							if (template.Type == CatalogType.N_A) {part = 2;data2 += c;}
							if (template.Type == CatalogType.N_A_N) {part = 2;data2 += c;}
						} 
						else if (part == 2)
						{
							// A_N accepts only digits once its numeric group has begun, so "SC12B"
							// is rejected here.
							if (template.Type == CatalogType.A_N)   {errorMessage = "Second group in the ID can only contain digits.";return value;}
							// For A_N_A the first non-digit after the digits starts group 3. For
							// example, "B12a" gives "B", "12" and "a".
							if (template.Type == CatalogType.A_N_A) {part = 3;data3 += c;}
							if (template.Type == CatalogType.N_A)   data2 += c;
							if (template.Type == CatalogType.N_A_N) data2 += c;
						} 
						else
						{
							if (template.Type == CatalogType.A_N_A) data3 += c;
							// N_A_N likewise rejects non-digits once its third, numeric group has
							// begun.
							if (template.Type == CatalogType.N_A_N) {errorMessage = "Third group in the ID can only contain digits.";return value;}
						}
					}
				}

				// Only the groups the type uses are checked. Each later failing check overwrites
				// the message, so when several groups are too long the last one tested is
				// reported. A length of zero rejects any nonempty group.
				switch(template.Type)
				{
					case CatalogType.N_A_N:
					case CatalogType.A_N_A:
						if (data1.Length > template.Length1) errorMessage = "First part of the ID contains too many characters.";
						if (data2.Length > template.Length2) errorMessage = "Second part of the ID contains too many characters.";
						if (data3.Length > template.Length3) errorMessage = "Third part of the ID contains too many characters.";
						break;
					case CatalogType.N_A:
					case CatalogType.A_N:
						if (data1.Length > template.Length1) errorMessage = "First part of the ID contains too many characters.";
						if (data2.Length > template.Length2) errorMessage = "Second part of the ID contains too many characters.";
						break;
					case CatalogType.N:
					case CatalogType.A:
						if (data1.Length > template.Length1) errorMessage = "The ID contains too many characters.";
						break;
				}

				// Stops before padding so that the message survives and the unmodified input is
				// returned.
				if (errorMessage.Length > 0) return value;

				// The lengths are already bounded, so padding only widens each group to its exact
				// width. Numeric groups are right-aligned and the others left-aligned. For N_A
				// with Length1 4 and Length2 3, "12B" gives "  12" + "B  " = "  12B  ", which
				// MapToDB turns into "!!$%3!!".
				switch(template.Type)
				{
					case CatalogType.A_N:
						data1 = data1.PadRight(template.Length1, ' ');
						data2 = data2.PadLeft(template.Length2, ' ');
						break;
					case CatalogType.A_N_A:
						data1 = data1.PadRight(template.Length1, ' ');
						data2 = data2.PadLeft(template.Length2, ' ');
						data3 = data3.PadRight(template.Length3, ' ');
						break;
					case CatalogType.N:
						data1 = data1.PadLeft(template.Length1, ' ');
						break;
					case CatalogType.A:
						// The single A group is left-aligned even when it holds only digits.
						data1 = data1.PadRight(template.Length1, ' ');
						break;
					case CatalogType.N_A:
						data1 = data1.PadLeft(template.Length1, ' ');
						data2 = data2.PadRight(template.Length2, ' ');
						break;
					case CatalogType.N_A_N:
						data1 = data1.PadLeft(template.Length1, ' ');
						data2 = data2.PadRight(template.Length2, ' ');
						data3 = data3.PadLeft(template.Length3, ' ');
						break;
				}

				// Groups the type never fills are still empty strings, so they add nothing to the
				// result.
				returnValue = data1 + data2 + data3;
			}
			catch (Exception exc)
			{	
				// Any exception thrown in the block, for example from a null value, becomes an
				// error message instead of propagating.
				errorMessage = "Custom Catalog ID Format Error: " + exc.Message;
			}

			// This also covers errors set by the catch. The raw input comes back without MapToDB.
			if (errorMessage.Length > 0) return value;

			// Only a successful result is encoded here. FormatScott, by contrast, encodes its
			// output even on failure.
			returnValue = MapToDB(returnValue);

			return returnValue;
		}

		/// <summary>
		/// Blank input produces an empty string without calling FormatScott, and ErrorMessage is
		/// reset on this path too.
		/// </summary>
		public string FormatAltCatalog(int catNumber, string inStr)
		{
			errorMessage = string.Empty;
			if (inStr.Trim().Length == 0) 
				return string.Empty;
			else return FormatScott(inStr);
		}

		/// <summary>
		/// Uppercases first so that letters are laid out as capitals and compared with the
		/// uppercase prefix tables. The result is always passed through MapToDB, including the
		/// input returned on failure, so callers must check Error rather than the output.
		/// </summary>
		public string FormatScott(string inStr)
		{
			inStr = inStr.ToUpper();
			return MapToDB(GetFormatScott(inStr));
		}

		/// <summary>
		/// Returns the laid-out ID, or on failure the blank-stripped input with errorMessage set.
		/// The checks run in a fixed order: ZZZZZ passthrough, character and length validation, the
		/// all-digit case, letter-first prefixes, the digit-first prefix tables, and finally the
		/// generic digit-first layout.
		/// </summary>
		private string GetFormatScott(string inStr)
		{
			errorMessage = string.Empty;

			int			lix;
			bool		hasAlpha = false;

			// A value that is already 15 characters long, begins with ZZZZZ and has only digits
			// after that is returned unchanged, before any blanks are removed.
			if (inStr.StartsWith("ZZZZZ") && inStr.Length == SCOTT_LEN)
			{
				lix = 5;
				
				while(lix < SCOTT_LEN) 
				{
					// Any non-digit in positions 5–14, a blank included, sends the value through
					// normal formatting.
					if (inStr[lix] < '0' || inStr[lix] > '9') hasAlpha = true;
					lix++;
				}	
				if (!hasAlpha) return inStr;
			}

			// Reset because the passthrough loop may have set it. From here on it means the
			// squeezed input contains a non-digit.
			hasAlpha = false;

			// All blanks are dropped, so "C 12" and "C12" format identically.
			inStr = SqueezeBlanks(inStr);

			for(lix = 0 ; lix < inStr.Length ; lix++)
			{
				char c = inStr[lix];
				if (valChars.IndexOf(c) < 0) 
				{
					errorMessage = inStr + ": Scott/Catalog Format Error: Invalid characters.";
					return inStr;
				}
			}

			// Length is checked after squeezing, so an all-blank input fails here as length 0, and
			// anything over 15 characters is rejected.
			int	len = inStr.Length;
			if (len > SCOTT_LEN || len == 0)
			{
				errorMessage = inStr + ": Scott/Catalog Format Error: Length invalid.";
				return inStr;
			}

			// The mask has one character per input position. All later pattern tests read the mask
			// rather than the input, apart from the prefix-table lookups.
			StringBuilder	mask = new StringBuilder();

			for(lix = 0 ; lix < len ; lix++)
			{
				// char.IsDigit would also accept other Unicode digits, but the valChars test above
				// already limits the input to ASCII.
				if (!char.IsDigit(inStr[lix]))
				{
					mask.Append('A');
					hasAlpha = true;
				} 
				else
				{
					mask.Append('#');
				}
			}

			string	smask = mask.ToString();

			// A lone letter such as "C" is rejected, while a lone digit goes on to the numeric
			// case.
			if (hasAlpha && len == 1)
			{
				errorMessage = inStr + ": Scott/Catalog Format Error: Invalid input, only a single alpha character.";
				return inStr;
			}

			// A pure number must fit the five-position number field, so "123456" fails here.
			if (len > 5 && !hasAlpha)
			{
				errorMessage = inStr + ": Scott/Catalog Format Error: Too many digits for numeric ID.";
				return inStr;
			}

			// Numbers are right-aligned in positions 5–9 with blank prefix and suffix fields. For
			// example, "123" becomes five blanks, "  123" and five blanks.
			if (!hasAlpha) return s5 + inStr.PadLeft(5, ' ') + s5;

			// ***** ALPHA FORMAT CHECKS *****
       
			if (len > 5 && smask.Substring(0,5).Equals("AAAAA")) return Alpha5Check(inStr, smask, len);
			// Letter-first inputs are routed by their count of leading letters, five first and
			// then four down to one, so a prefix is matched at its full length. Each len guard
			// leaves at least one character after the prefix. An input of only letters, such as
			// "AB", lands in the check for one letter fewer and fails because the next mask
			// position is not a digit.
			if (len > 4 && smask.Substring(0,4).Equals("AAAA")) return Alpha4Check(inStr, smask, len);
			if (len > 3 && smask.Substring(0,3).Equals("AAA")) return Alpha3Check(inStr, smask, len);
			if (len > 2 && smask.Substring(0,2).Equals("AA")) return Alpha2Check(inStr, smask, len);
			if (len > 1 && smask.Substring(0,1).Equals("A")) return Alpha1Check(inStr, smask, len);

			// From here the input starts with a digit and contains at least one non-digit. Entries
			// in these lists fill the whole span between commas, so an IndexOf on a substring of
			// the entry length matches only a whole entry and works as a membership test.
			string		germ  = "N,T,S,L,X,K,O,S";

			string		germ3 = "NB,KB,TO,NE,NP,NJ,LU,LP,LB,XU,NC,LN";
			string		germ4 = "LUX,LUP,CVP,NRA,LNC,LNE";
			string		germ5 = "NRAJ";
			int			ix4, ix3, ix1;
     
			if (len == 3)
			{
				// Position 1 must be a listed letter and position 2 a digit. Position 0 is already
				// known to be a digit.
				ix1 = germ.IndexOf(inStr.Substring(1,1));
				if (ix1 >= 0 && smask.Substring(2).Equals("#")) 
				{
					// For example, "1N2" becomes "   1N    2     ". With T as the letter the
					// prefix starts at position 1 instead, giving " 1T      2     ".
					if (inStr.Substring(1,1).Equals("T"))
						return s1 + inStr.Substring(0,2) + "      " + inStr.Substring(2) + s5;
					else return s3 + inStr.Substring(0,2) + s4 + inStr.Substring(2) + s5;
				}
			}
  
			// These are the five-character prefixes in positions 0–4: two digits plus a
			// three-letter entry, one digit plus the four-letter entry, or three digits plus a
			// two-letter entry.
			if (len > 5)
			{
				ix4 = germ5.IndexOf(inStr.Substring(1,4));
				ix3 = germ4.IndexOf(inStr.Substring(2,3));
				ix1 = germ3.IndexOf(inStr.Substring(3,2));
  
				if ((ix3 >= 0 && smask.Substring(0,2).Equals("##")) ||
					(ix4 >= 0 && smask.Substring(0,1).Equals("#")) ||
					(ix1 >= 0 && smask.Substring(0,3).Equals("###")))
				{
					// Germ4Check either lays the value out or fails it; the shorter tables below
					// are not tried.
					return Germ4Check(inStr, smask, len);
				}
			}

			// Four-character prefixes are either two digits plus a two-letter entry or one digit
			// plus a three-letter entry. Unlike the other tables, a match here falls through to
			// the later tests when position 4 is not a digit.
			if (len > 4)
			{
				ix3 = germ4.IndexOf(inStr.Substring(1,3));
				ix1 = germ3.IndexOf(inStr.Substring(2,2));
  
				if ((ix1 >= 0 && smask.Substring(0,2).Equals("##")) ||
					(ix3 >= 0 && smask.Substring(0,1).Equals("#")))
				{
					if (smask.Substring(4,1).Equals("#")) return Germ2Check(inStr, smask, len);
				}
			}
  
			// Three-character prefixes followed by a digit at position 3 are either two digits
			// plus a one-letter entry, as in "12N3", or one digit plus a two-letter entry, as in
			// "1NB3".
			if (len > 3)
			{
				ix1 = germ3.IndexOf(inStr.Substring(1,2));
				ix3 = germ.IndexOf(inStr.Substring(2,1));
  
				if ((ix3 >= 0 && smask.Substring(0,2).Equals("##")  && smask.Substring(3,1).Equals("#")) ||
					(ix1 >= 0 && smask.Substring(0,1).Equals("#")  && smask.Substring(3,1).Equals("#")))
				{
					// As with Germ4Check, a match here is final even if GermCheck has no layout
					// for this size.
					return GermCheck(inStr, smask, len);
				}
			}
   
			// Two-character prefixes are a digit and a one-letter entry, with a digit at position
			// 2, as in "1N2A".
			if (len > 3)
			{
				ix3 = germ.IndexOf(inStr.Substring(1,1));
				if (ix3 >= 0 && smask.Substring(0,1).Equals("#") && smask.Substring(2,1).Equals("#")) 
					return Germ3Check(inStr, smask, len);
			}
     
			// Any remaining input starts with a digit, so Alpha0Check lays it out with an empty
			// prefix field. The first StartsWith test already covers the longer ones.
			if (len > 1)
			{
				if (smask.StartsWith("#") ||
					smask.StartsWith("##") ||
					smask.StartsWith("###") ||
					smask.StartsWith("####") || 
					smask.StartsWith("#####")) return Alpha0Check(inStr, smask, len);
			}

			errorMessage = inStr + ": Scott/Catalog Format Error: The Catalog ID format isn't valid.";
			return inStr;
		}

		/// <summary>
		/// Removes only the ASCII space. Tabs and other whitespace are kept, and in GetFormatScott
		/// they then fail the valChars test.
		/// </summary>
		private string SqueezeBlanks(string value)
		{
			StringBuilder	sb = new StringBuilder();

			for (int i = 0 ; i < value.Length ; i++)
			{
				if (value[i] != ' ') sb.Append(value[i]);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Substitutes each character through a fixed one-to-one table that covers the blank and
		/// every valChars character, giving the stored form. For example, " A1" becomes "!1$".
		/// MapFromDB holds the inverse table, so MapFromDB(MapToDB(s)) returns s for any s built
		/// from these characters.
		/// </summary>
		public string MapToDB(string data)
		{
			StringBuilder	newStr = new StringBuilder();

			char	inc;
			char	ouc;

			for(int ix = 0 ; ix < data.Length ; ix++)
			{
				inc = data[ix];
				// The default keeps the character, which applies to anything the chain below does
				// not list.
				ouc = inc;

				if (inc ==  ' ') ouc = '!';
				else if (inc ==  '0') ouc = '#';
				else if (inc ==  '1') ouc = '$';
				else if (inc ==  '2') ouc = '%';
				else if (inc ==  '3') ouc = '&';
				else if (inc ==  '4') ouc = '(';
				else if (inc ==  '5') ouc = ')';
				else if (inc ==  '6') ouc = '*';
				else if (inc ==  '7') ouc = '@';
				else if (inc ==  '8') ouc = '^';
				else if (inc ==  '9') ouc = '0';

				else if (inc == 'A') ouc = '1';
				else if (inc == 'a') ouc = '2';
				else if (inc == 'B') ouc = '3';
				else if (inc == 'b') ouc = '4';
				else if (inc == 'C') ouc = '5';
				else if (inc == 'c') ouc = '6';
				else if (inc == 'D') ouc = '7';
				else if (inc == 'd') ouc = '8';
				else if (inc == 'E') ouc = '9';

				else if (inc == 'e') ouc = 'a';
				else if (inc == 'F') ouc = 'A';
				else if (inc == 'f') ouc = 'B';
				else if (inc == 'G') ouc = 'b';
				else if (inc == 'g') ouc = 'C';
				else if (inc == 'H') ouc = 'c';
				else if (inc == 'h') ouc = 'D';
				else if (inc == 'I') ouc = 'd';
				else if (inc == 'i') ouc = 'E';

				else if (inc == 'J') ouc = 'e';
				else if (inc == 'j') ouc = 'f';
				else if (inc == 'K') ouc = 'F';
				else if (inc == 'k') ouc = 'g';
				else if (inc == 'L') ouc = 'G';
				else if (inc == 'l') ouc = 'h';
				else if (inc == 'M') ouc = 'H';
				else if (inc == 'm') ouc = 'i';
				else if (inc == 'N') ouc = 'I';

				else if (inc == 'n') ouc = 'j';
				else if (inc == 'O') ouc = 'J';
				else if (inc == 'o') ouc = 'k';
				else if (inc == 'P') ouc = 'K';
				else if (inc == 'p') ouc = 'l';
				else if (inc == 'Q') ouc = 'L';
				else if (inc == 'q') ouc = 'm';
				else if (inc == 'R') ouc = 'M';
				else if (inc == 'r') ouc = 'n';

				else if (inc == 'S') ouc = 'N';
				else if (inc == 's') ouc = 'o';
				else if (inc == 'T') ouc = 'O';
				else if (inc == 't') ouc = 'p';
				else if (inc == 'U') ouc = 'P';
				else if (inc == 'u') ouc = 'q';
				else if (inc == 'V') ouc = 'Q';
				else if (inc == 'v') ouc = 'r';
				else if (inc == 'W') ouc = 'R';

				else if (inc == 'w') ouc = 's';
				else if (inc == 'X') ouc = 'S';
				else if (inc == 'x') ouc = 't';
				else if (inc == 'Y') ouc = 'T';
				else if (inc == 'y') ouc = 'u';
				else if (inc == 'Z') ouc = 'U';
				else if (inc == 'z') ouc = 'v';
				else if (inc == '_') ouc = 'V';

				newStr.Append(ouc);
			}

			return newStr.ToString();
		}

		/// <summary>
		/// Decodes stored keys with the mirror of MapToDB's table, so "!1$" becomes " A1".
		/// Characters it does not list, such as 'W', pass through unchanged.
		/// </summary>
		public string MapFromDB(string data)
		{
			StringBuilder	newStr = new StringBuilder();
			
			char	inc;
			char	ouc;

			for(int ix = 0 ; ix < data.Length ; ix++)
			{
				inc = data[ix];
				ouc = inc;

				if (inc == '!') ouc = ' ';
				else if (inc == '#') ouc = '0';
				else if (inc == '$') ouc = '1';
				else if (inc == '%') ouc = '2';
				else if (inc == '&') ouc = '3';
				else if (inc == '(') ouc = '4';
				else if (inc == ')') ouc = '5';
				else if (inc == '*') ouc = '6';
				else if (inc == '@') ouc = '7';
				else if (inc == '^') ouc = '8';
				else if (inc == '0') ouc = '9';

				else if (inc == '1') ouc = 'A';
				else if (inc == '2') ouc = 'a';
				else if (inc == '3') ouc = 'B';
				else if (inc == '4') ouc = 'b';
				else if (inc == '5') ouc = 'C';
				else if (inc == '6') ouc = 'c';
				else if (inc == '7') ouc = 'D';
				else if (inc == '8') ouc = 'd';
				else if (inc == '9') ouc = 'E';

				else if (inc == 'a') ouc = 'e';
				else if (inc == 'A') ouc = 'F';
				else if (inc == 'B') ouc = 'f';
				else if (inc == 'b') ouc = 'G';
				else if (inc == 'C') ouc = 'g';
				else if (inc == 'c') ouc = 'H';
				else if (inc == 'D') ouc = 'h';
				else if (inc == 'd') ouc = 'I';
				else if (inc == 'E') ouc = 'i';

				else if (inc == 'e') ouc = 'J';
				else if (inc == 'f') ouc = 'j';
				else if (inc == 'F') ouc = 'K';
				else if (inc == 'g') ouc = 'k';
				else if (inc == 'G') ouc = 'L';
				else if (inc == 'h') ouc = 'l';
				else if (inc == 'H') ouc = 'M';
				else if (inc == 'i') ouc = 'm';
				else if (inc == 'I') ouc = 'N';

				else if (inc == 'j') ouc = 'n';
				else if (inc == 'J') ouc = 'O';
				else if (inc == 'k') ouc = 'o';
				else if (inc == 'K') ouc = 'P';
				else if (inc == 'l') ouc = 'p';
				else if (inc == 'L') ouc = 'Q';
				else if (inc == 'm') ouc = 'q';
				else if (inc == 'M') ouc = 'R';
				else if (inc == 'n') ouc = 'r';

				else if (inc == 'N') ouc = 'S';
				else if (inc == 'o') ouc = 's';
				else if (inc == 'O') ouc = 'T';
				else if (inc == 'p') ouc = 't';
				else if (inc == 'P') ouc = 'U';
				else if (inc == 'q') ouc = 'u';
				else if (inc == 'Q') ouc = 'V';
				else if (inc == 'r') ouc = 'v';
				else if (inc == 'R') ouc = 'W';

				else if (inc == 's') ouc = 'w';
				else if (inc == 'S') ouc = 'X';
				else if (inc == 't') ouc = 'x';
				else if (inc == 'T') ouc = 'Y';
				else if (inc == 'u') ouc = 'y';
				else if (inc == 'U') ouc = 'Z';
				else if (inc == 'v') ouc = 'z';
				else if (inc == 'V') ouc = '_';

				newStr.Append(ouc);
			}

			return newStr.ToString();
		}

		/// <summary>
		/// Lays out inputs with a three-character digit-first prefix; sctSize is the input length.
		/// Normally the prefix sits at positions 2–4 after two blanks, the digit run starting at
		/// position 3 is right-aligned to end at position 9, and the rest fills from position 10.
		/// Within each size the longest run is tested first, and larger sizes accept only runs long
		/// enough to leave at most five suffix characters.
		/// </summary>
		private string GermCheck(string inStr, string mask, int sctSize)
		{
			switch(sctSize)
			{ 
				// With four characters and a T at position 2, the leading blanks are dropped, so
				// "12T3" gives "12T      3     ". Otherwise "12N3" gives "  12N    3     ".
				case 4:
					if (inStr.Substring(2,1).Equals("T") && mask.Substring(3,1).Equals("#")) 
						return inStr.Substring(0,3) + "      " + inStr.Substring(3,1) + s5;
					if (mask.Substring(3).Equals("#")) 
						return s2 + inStr.Substring(0,3) + s4 + inStr.Substring(3) + s5;
					break;

				// With five characters, "12T34" gives "12T     34     " and "12N34" gives "  12N
				// 34     ".
				case 5:
					if (inStr.Substring(2,1).Equals("T") && mask.Substring(3,2).Equals("##")) 
						return inStr.Substring(0,3) + s5 + inStr.Substring(3,2) + s5;

					// When a letter follows the single digit after a T prefix, "12T3A" gives "12T
					// 3A    ".
					if (inStr.Substring(2,1).Equals("T") && !AllDigits(mask.Substring(3,2)))
						return inStr.Substring(0,3) + "      " + inStr.Substring(3,1) + inStr.Substring(4,1) + s4;

					// When a letter follows the single digit after another prefix, "12N3A" gives "
					// 12N    3A    ".
					if (mask.Substring(4,1).Equals("A") && !inStr.Substring(4,1).Equals("0")) 
						return s2 + inStr.Substring(0,3) + s4 + inStr.Substring(3) + s4;

					if (mask.Substring(3).Equals("##")) 
						return s2 + inStr.Substring(0,3) + s3 + inStr.Substring(3) + s5;
					break;

				case 6:
					if (inStr.Substring(2,1).Equals("T") && mask.Substring(3,3).Equals("###")) 
						return inStr.Substring(0,3) + s4 + inStr.Substring(3,3) + s5;

					if (inStr.Substring(2,1).Equals("T") &&  !AllDigits(mask.Substring(3,3)))
						return inStr.Substring(0,3) + s5 + inStr.Substring(3,2) + inStr.Substring(5,1) + s4;

					if (mask.Substring(3).Equals("###")) 
						return s2 + inStr.Substring(0,3) + s2 + inStr.Substring(3) + s5;

					if (mask.Substring(3,2).Equals("##")) 
						return s2 + inStr.Substring(0,3) + s3 + inStr.Substring(3) + s4;

					if (mask.Substring(3,1).Equals("#")) 
						return s2 + inStr.Substring(0,3) + s4 + inStr.Substring(3) + s3;
					break;

				// Sizes from seven up test no T variant, so a T prefix is laid out like any other
				// three-character prefix.
				case 7:
					if (mask.EndsWith("####")) 
						return s2 + inStr.Substring(0,3) + s1 + inStr.Substring(3) + s5;

					if (mask.Substring(3,3).Equals("###")) 
						return s2 + inStr.Substring(0,3) + s2 + inStr.Substring(3) + s4;

					if (mask.Substring(3,2).Equals("##")) 
						return s2 + inStr.Substring(0,3) + s3 + inStr.Substring(3) + s3;

					if (mask.Substring(3,1).Equals("#")) 
						return s2 + inStr.Substring(0,3) + s4 + inStr.Substring(3) + s2;
					break;

				case 8:
					if (mask.EndsWith("#####")) 
						return s2 + inStr.Substring(0,3) + inStr.Substring(3) + s5;

					if (mask.Substring(3,4).Equals("####")) 
						return s2 + inStr.Substring(0,3) + s1 + inStr.Substring(3) + s4;

					if (mask.Substring(3,3).Equals("###")) 
						return s2 + inStr.Substring(0,3) + s2 + inStr.Substring(3) + s3;

					if (mask.Substring(3,2).Equals("##")) 
						return s2 + inStr.Substring(0,3) + s3 + inStr.Substring(3) + s2;

					if (mask.Substring(3,1).Equals("#")) 
						return s2 + inStr.Substring(0,3) + s4 + inStr.Substring(3) + s1;
					break;

				case 9:
					if (mask.Substring(3,5).Equals("#####")) 
						return s2 + inStr.Substring(0,3) + inStr.Substring(3) + s4;

					if (mask.Substring(3,4).Equals("####")) 
						return s2 + inStr.Substring(0,3) + s1 + inStr.Substring(3) + s3;

					if (mask.Substring(3,3).Equals("###")) 
						return s2 + inStr.Substring(0,3) + s2 + inStr.Substring(3) + s2;

					if (mask.Substring(3,2).Equals("##")) 
						return s2 + inStr.Substring(0,3) + s3 + inStr.Substring(3) + s1;

					if (mask.Substring(3,1).Equals("#")) 
						return s2 + inStr.Substring(0,3) + s4 + inStr.Substring(3);
					break;

				// From ten characters on, each branch also needs a non-digit somewhere after the
				// digit run, tested with !AllDigits on the rest of the mask.
				case 10:
					if (mask.Substring(3,5).Equals("#####") && !AllDigits(mask.Substring(8))) 
						return s2 + inStr.Substring(0,3) + inStr.Substring(3) + s3;

					if (mask.Substring(3,4).Equals("####") && !AllDigits(mask.Substring(7))) 
						return s2 + inStr.Substring(0,3) + s1 + inStr.Substring(3) + s2;

					if (mask.Substring(3,3).Equals("###") && !AllDigits(mask.Substring(6))) 
						return s2 + inStr.Substring(0,3) + s2 + inStr.Substring(3) + s1;

					if (mask.Substring(3,2).Equals("##") && !AllDigits(mask.Substring(5))) 
						return s2 + inStr.Substring(0,3) + s3 + inStr.Substring(3);
					break;

				case 11:
					if (mask.Substring(3,5).Equals("#####") && !AllDigits(mask.Substring(8,3))) 
						return s2 + inStr.Substring(0,3) + inStr.Substring(3) + s2;

					if (mask.Substring(3,4).Equals("####") && !AllDigits(mask.Substring(7,4))) 
						return s2 + inStr.Substring(0,3) + s1 + inStr.Substring(3) + s1;

					if (mask.Substring(3,3).Equals("###") && !AllDigits(mask.Substring(6,5))) 
						return s2 + inStr.Substring(0,3) + s2 + inStr.Substring(3);
					break;

				case 12:
					if (mask.Substring(3,5).Equals("#####") && !AllDigits(mask.Substring(8,4))) 
						return s2 + inStr.Substring(0,3) + inStr.Substring(3) + s1;

					if (mask.Substring(3,4).Equals("####") && !AllDigits(mask.Substring(7,5))) 
						return s2 + inStr.Substring(0,3) + s1 + inStr.Substring(3);
					break;

				// Thirteen characters fill the line exactly after two blanks: a three-character
				// prefix, five digits and a five-character suffix.
				case 13:
					if (mask.Substring(3,5).Equals("#####") && !AllDigits(mask.Substring(8,5))) 
						return s2 + inStr;
					break;
			}

			// Each check method ends with its own numbered message, which shows which table
			// rejected the input.
			errorMessage = inStr + ": Invalid Scott/Catalog Format (Reference 001).";
			return inStr;
		}

		/// <summary>
		/// Uses the same scheme for a four-character prefix at positions 1–4 after one blank, with
		/// the digit run starting at position 4, so "12NB3" gives " 12NB    3     ". For sizes 5 to
		/// 7, input beginning "15TO" starts at position 0 with the blank after it, so "15TO3" gives
		/// "15TO     3     ".
		/// </summary>
		private string Germ2Check(string inStr, string mask, int sctSize)
		{
			switch(sctSize)
			{ 
				case 5:
					if (inStr.Substring(0,4).Equals("15TO") && mask.Substring(4,1).Equals("#"))
						return inStr.Substring(0,4) + s1 + s4 + inStr.Substring(4,1) + s5;

					if (mask.EndsWith("#"))
						return s1 + inStr.Substring(0,4) + s4 + inStr.Substring(4) + s5;
					break;

				case 6:
					if (inStr.Substring(0,4).Equals("15TO") && mask.Substring(4,2).Equals("##"))
						return inStr.Substring(0,4) + s1 + s3 + inStr.Substring(4,2) + s5;

					// When position 5 of a "15TO" value is a letter, that letter stays right after
					// the single digit, so "15TO3A" gives "15TO     3A    ".
					if (inStr.Substring(0,4).Equals("15TO") && !AllDigits(mask.Substring(4,2)))
						return inStr.Substring(0,4) + s1 + s4 + inStr.Substring(4,1) + inStr.Substring(5,1) + s4;

					if (mask.EndsWith("##"))
						return s1 + inStr.Substring(0,4) + s3 + inStr.Substring(4) + s5;

					if (mask.Substring(4,1).Equals("#"))
						return s1 + inStr.Substring(0,4) + s4 + inStr.Substring(4) + s4;
					break;

				case 7:
					if (inStr.Substring(0,4).Equals("15TO") && mask.Substring(4,3).Equals("###"))
						return inStr.Substring(0,4) + s1 + s2 + inStr.Substring(4,3) + s5;

					if (inStr.Substring(0,4).Equals("15TO") && !AllDigits(mask.Substring(4,3)))
						return inStr.Substring(0,4) + s1 + s3 + inStr.Substring(4,2) + inStr.Substring(6,1) + s4;

					if (mask.Substring(4,3).Equals("###"))
						return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4) + s5;

					if (mask.Substring(4,2).Equals("##"))
						return s1 + inStr.Substring(0,4) + s3 + inStr.Substring(4) + s4;

					if (mask.Substring(4,1).Equals("#"))
						return s1 + inStr.Substring(0,4) + s4 + inStr.Substring(4) + s3;
					break;

			case 8:
					if (mask.Substring(4,4).Equals("####"))
						return s1 + inStr.Substring(0,4) + s1 + inStr.Substring(4) + s5;

					if (mask.Substring(4,3).Equals("###"))
						return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4) + s4;

					if (mask.Substring(4,2).Equals("##"))
						return s1 + inStr.Substring(0,4) + s3 + inStr.Substring(4) + s3;

					if (mask.Substring(4,1).Equals("#"))
						return s1 + inStr.Substring(0,4) + s4 + inStr.Substring(4) + s2;

					if (mask.EndsWith("A") && mask.Substring(4,3).Equals("###"))
						return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4) + s4;
					break;

				case 9:
					if (mask.Substring(4,5).Equals("#####"))
						return s1 + inStr.Substring(0,4) + inStr.Substring(4) + s5;

					if (mask.Substring(4,4).Equals("####"))
						return s1 + inStr.Substring(0,4) + s1 + inStr.Substring(4) + s4;

					if (mask.Substring(4,3).Equals("###"))
						return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4) + s3;

					if (mask.Substring(4,2).Equals("##"))
						return s1 + inStr.Substring(0,4) + s3 + inStr.Substring(4) + s2;

					if (mask.Substring(4,1).Equals("#"))
						return s1 + inStr.Substring(0,4) + s4 + inStr.Substring(4) + s1;
					break;

				case 10:
					if (mask.Substring(4,5).Equals("#####"))
						return s1 + inStr.Substring(0,4) + inStr.Substring(4) + s4;

					if (mask.Substring(4,4).Equals("####"))
						return s1 + inStr.Substring(0,4) + s1 + inStr.Substring(4) + s3;

					if (mask.Substring(4,3).Equals("###"))
						return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4) + s2;

					if (mask.Substring(4,2).Equals("##"))
						return s1 + inStr.Substring(0,4) + s3 + inStr.Substring(4) + s1;

					if (mask.Substring(4,1).Equals("#"))
						return s1 + inStr.Substring(0,4) + s4 + inStr.Substring(4);
					break;

				case 11:
					if (mask.Substring(4,5).Equals("#####"))
						return s1 + inStr.Substring(0,4) + inStr.Substring(4) + s3;

					if (mask.Substring(4,4).Equals("####"))
						return s1 + inStr.Substring(0,4) + s1 + inStr.Substring(4) + s2;

					if (mask.Substring(4,3).Equals("###"))
						return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4) + s1;

					if (mask.Substring(4,2).Equals("##"))
						return s1 + inStr.Substring(0,4) + s3 + inStr.Substring(4);
					break;

				case 12:
					if (mask.Substring(4,5).Equals("#####"))
						return s1 + inStr.Substring(0,4) + inStr.Substring(4) + s2;

					if (mask.Substring(4,4).Equals("####"))
						return s1 + inStr.Substring(0,4) + s1 + inStr.Substring(4) + s1;

					if (mask.Substring(4,3).Equals("###"))
						return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4);
					break;

				case 13:
					if (mask.Substring(4,5).Equals("#####"))
						return s1 + inStr.Substring(0,4) + inStr.Substring(4) + s1;

					if (mask.Substring(4,4).Equals("####"))
						return s1 + inStr.Substring(0,4) + s1 + inStr.Substring(4);
					break;

				// Fourteen characters leave room only for the single leading blank.
				case 14:
					if (mask.Substring(4,5).Equals("#####"))
						return s1 + inStr;
					break;
			}

			errorMessage = inStr + ": Invalid Scott/Catalog Format (Reference 002).";
			return inStr;
		}

		/// <summary>
		/// Places a digit-plus-letter prefix at positions 3–4 after three blanks, with the digit
		/// run starting at position 2, so "1N23" gives "   1N   23     ". When the letter is T and
		/// the size is 4 to 6, the prefix moves to positions 1–2, so "1T23" gives " 1T     23
		/// ".
		/// </summary>
		private string Germ3Check(string inStr, string mask, int sctSize)
		{
			switch(sctSize)
			{ 
				case 4:
					if (inStr.Substring(1,1).Equals("T") && mask.Substring(2,2).Equals("##"))
						return s1 + inStr.Substring(0,2) + s5 + inStr.Substring(2,2) + s5;

					if (inStr.Substring(1,1).Equals("T") && !AllDigits(mask.Substring(2,2)))
						return s1 + inStr.Substring(0,2) + "      " + inStr.Substring(2,1) + inStr.Substring(3,1) + s4;

					if (mask.EndsWith("##"))
						return s3 + inStr.Substring(0,2) + s3 + inStr.Substring(2) + s5;

					// This last case-4 layout needs no test, because GetFormatScott already
					// required a digit at position 2. With a letter at position 3, "1N2A" gives "
					// 1N    2A    ".
					return s3 + inStr.Substring(0,2) + s4 + inStr.Substring(2) + s4;

				case 5:
					if (inStr.Substring(1,1).Equals("T") && mask.Substring(2,3).Equals("###"))
						return s1 + inStr.Substring(0,2) + s4 + inStr.Substring(2,3) + s5;

					if (inStr.Substring(1,1).Equals("T") && !AllDigits(mask.Substring(2,3)))
						return s1 + inStr.Substring(0,2) + s5 + inStr.Substring(2,2) + inStr.Substring(4,1) + s4;

					if (mask.EndsWith("###"))
						return s3 + inStr.Substring(0,2) + s2 + inStr.Substring(2) + s5;

					if (mask.Substring(2,2).Equals("##")) 
						return s3 + inStr.Substring(0,2) + s3 + inStr.Substring(2) + s4;

					if (mask.Substring(2,1).Equals("#"))
						return s3 + inStr.Substring(0,2) + s4 + inStr.Substring(2) + s3;
					break;

				case 6:
					if (inStr.Substring(1,1).Equals("T") && mask.Substring(2,4).Equals("####"))
						return s1 + inStr.Substring(0,2) + s2 + s1 + inStr.Substring(2,4) + s5;

					if (inStr.Substring(1,1).Equals("T") && !AllDigits(mask.Substring(2,4)))
						return s1 + inStr.Substring(0,2) + s4 + inStr.Substring(2,3) + inStr.Substring(5,1) + s4;

					if (mask.EndsWith("####")) return s3 + inStr.Substring(0,2) + s1 + inStr.Substring(2) + s5;

					if (mask.Substring(2,3).Equals("###")) 
						return s3 + inStr.Substring(0,2) + s2 + inStr.Substring(2) + s4;

					if (mask.Substring(2,2).Equals("##")) 
						return s3 + inStr.Substring(0,2) + s3 + inStr.Substring(2) + s3;

					if (mask.Substring(2,1).Equals("#"))
						return s3 + inStr.Substring(0,2) + s4 + inStr.Substring(2) + s2;
					break;

				case 7:
					if (mask.EndsWith("#####"))
						return s3 + inStr.Substring(0,2) + inStr.Substring(2) + s5;

					if (mask.Substring(2,4).Equals("####"))
						return s3 + inStr.Substring(0,2) + s1 + inStr.Substring(2) + s4;

					if (mask.Substring(2,3).Equals("###"))
						return s3 + inStr.Substring(0,2) + s2 + inStr.Substring(2) + s3;

					if (mask.Substring(2,2).Equals("##"))
						return s3 + inStr.Substring(0,2) + s3 + inStr.Substring(2) + s2;

					if (mask.Substring(2,1).Equals("#"))
						return s3 + inStr.Substring(0,2) + s4 + inStr.Substring(2) + s1;
					break;

				case 8:
					if (mask.Substring(2,5).Equals("#####"))
						return s3 + inStr.Substring(0,2) + inStr.Substring(2) + s4;

					if (mask.Substring(2,4).Equals("####"))
						return s3 + inStr.Substring(0,2) + s1 + inStr.Substring(2) + s3;

					if (mask.Substring(2,3).Equals("###"))
						return s3 + inStr.Substring(0,2) + s2 + inStr.Substring(2) + s2;

					if (mask.Substring(2,2).Equals("##"))
						return s3 + inStr.Substring(0,2) + s3 + inStr.Substring(2) + s1;

					if (mask.Substring(2,1).Equals("#"))
						return s3 + inStr.Substring(0,2) + s4 + inStr.Substring(2);
					break;

				// From size 9 on, each layout also needs a non-digit after the digit run.
				case 9:
					if (mask.Substring(2,5).Equals("#####") && !AllDigits(mask.Substring(7,2)))
						return s3 + inStr.Substring(0,2) + inStr.Substring(2) + s3;

					if (mask.Substring(2,4).Equals("####") && !AllDigits(mask.Substring(6,3)))
						return s3 + inStr.Substring(0,2) + s1 + inStr.Substring(2) + s2;

					if (mask.Substring(2,3).Equals("###") && !AllDigits(mask.Substring(5,4)))
						return s3 + inStr.Substring(0,2) + s2 + inStr.Substring(2) + s1;

					if (mask.Substring(2,2).Equals("##") && !AllDigits(mask.Substring(4,5)))
						return s3 + inStr.Substring(0,2) + s3 + inStr.Substring(2);
					break;

				case 10:
					if (mask.Substring(2,5).Equals("#####") && !AllDigits(mask.Substring(7,3)))
						return s3 + inStr.Substring(0,2) + inStr.Substring(2) + s2;

					if (mask.Substring(2,4).Equals("####") && !AllDigits(mask.Substring(6,4)))
						return s3 + inStr.Substring(0,2) + s1 + inStr.Substring(2) + s1;

					if (mask.Substring(2,3).Equals("###") && !AllDigits(mask.Substring(5,5)))
						return s3 + inStr.Substring(0,2) + s2 + inStr.Substring(2);
					break;

				case 11:
					if (mask.Substring(2,5).Equals("#####") && !AllDigits(mask.Substring(7,4)))
						return s3 + inStr.Substring(0,2) + inStr.Substring(2) + s1;

					if (mask.Substring(2,4).Equals("####") && !AllDigits(mask.Substring(6,5)))
						return s3 + inStr.Substring(0,2) + s1 + inStr.Substring(2);
					break;

				// Twelve characters fill the line after the three leading blanks.
				case 12:
					if (mask.Substring(2,5).Equals("#####") && !AllDigits(mask.Substring(7,5)))
						return s3 + inStr;
					break;
			}
		
			errorMessage = inStr + ": Invalid Scott/Catalog Format (Reference 003).";
			return inStr;
		}

		/// <summary>
		/// Places the five-character prefix at positions 0–4 with no leading blank and right-aligns
		/// the digit run from position 5 to end at position 9. For example, "12LUX3" gives "12LUX
		/// 3     ".
		/// </summary>
		private string Germ4Check(string inStr, string mask, int sctSize)
		{
			switch(sctSize)
			{ 
				// With six characters the last must be a digit; otherwise the input is rejected
				// here, not by a later table.
				case 6:
					if (mask.EndsWith("#"))
						return inStr.Substring(0,5) + s4 + inStr.Substring(5) + s5;
					break;

				case 7:
					if (mask.Substring(5,2).Equals("##"))
						return inStr.Substring(0,5) + s3 + inStr.Substring(5) + s5;

					if (mask.Substring(5,1).Equals("#"))
						return inStr.Substring(0,5) + s4 + inStr.Substring(5) + s4;
					break;

				case 8:
					if (mask.Substring(5,3).Equals("###"))
						return inStr.Substring(0,5) + s2 + inStr.Substring(5) + s5;

					if (mask.Substring(5,2).Equals("##"))
						return inStr.Substring(0,5) + s3 + inStr.Substring(5) + s4;

					if (mask.Substring(5,1).Equals("#"))
						return inStr.Substring(0,5) + s4 + inStr.Substring(5) + s3;
					break;

				case 9:
					if (mask.Substring(5,4).Equals("####"))
						return inStr.Substring(0,5) + s1 + inStr.Substring(5) + s5;

					if (mask.Substring(5,3).Equals("###"))
						return inStr.Substring(0,5) + s2 + inStr.Substring(5) + s4;

					if (mask.Substring(5,2).Equals("##"))
						return inStr.Substring(0,5) + s3 + inStr.Substring(5) + s3;

					if (mask.Substring(5,1).Equals("#"))
						return inStr.Substring(0,5) + s4 + inStr.Substring(5) + s2;
					break;

				case 10:
					if (mask.Substring(5,5).Equals("#####"))
						return inStr.Substring(0,5) + inStr.Substring(5) + s5;

					if (mask.Substring(5,4).Equals("####"))
						return inStr.Substring(0,5) + s1 + inStr.Substring(5) + s4;

					if (mask.Substring(5,3).Equals("###"))
						return inStr.Substring(0,5) + s2 + inStr.Substring(5) + s3;

					if (mask.Substring(5,2).Equals("##"))
						return inStr.Substring(0,5) + s3 + inStr.Substring(5) + s2;

					if (mask.Substring(5,1).Equals("#"))
						return inStr.Substring(0,5) + s4 + inStr.Substring(5) + s1;
					break;

				// From 11 characters on, each branch also requires a non-digit after the digit
				// run.
				case 11:
					if (mask.Substring(5,5).Equals("#####") && !AllDigits(mask.Substring(10,1)))
						return inStr.Substring(0,5) + inStr.Substring(5) + s4;

					if (mask.Substring(5,4).Equals("####") && !AllDigits(mask.Substring(9,2)))
						return inStr.Substring(0,5) + s1 + inStr.Substring(5) + s3;

					if (mask.Substring(5,3).Equals("###") && !AllDigits(mask.Substring(8,3)))
						return inStr.Substring(0,5) + s2 + inStr.Substring(5) + s2;

					if (mask.Substring(5,2).Equals("##") && !AllDigits(mask.Substring(7,4)))
						return inStr.Substring(0,5) + s3 + inStr.Substring(5) + s1;

					if (mask.Substring(5,1).Equals("#") && !AllDigits(mask.Substring(6,5)))
						return inStr.Substring(0,5) + s4 + inStr.Substring(5);
					break;

				case 12:
					if (mask.Substring(5,5).Equals("#####") && !AllDigits(mask.Substring(10,2)))
						return inStr.Substring(0,5) + inStr.Substring(5) + s3;

					if (mask.Substring(5,4).Equals("####") && !AllDigits(mask.Substring(9,3)))
						return inStr.Substring(0,5) + s1 + inStr.Substring(5) + s2;

					if (mask.Substring(5,3).Equals("###") && !AllDigits(mask.Substring(8,4)))
						return inStr.Substring(0,5) + s2 + inStr.Substring(5) + s1;

					if (mask.Substring(5,2).Equals("##") && !AllDigits(mask.Substring(7,5)))
						return inStr.Substring(0,5) + s3 + inStr.Substring(5);
					break;

				case 13:
					if (mask.Substring(5,5).Equals("#####") && !AllDigits(mask.Substring(10,3)))
						return inStr.Substring(0,5) + inStr.Substring(5) + s2;

					if (mask.Substring(5,4).Equals("####") && !AllDigits(mask.Substring(9,4)))
						return inStr.Substring(0,5) + s1 + inStr.Substring(5) + s1;

					if (mask.Substring(5,3).Equals("###") && !AllDigits(mask.Substring(8,5)))
						return inStr.Substring(0,5) + s2 + inStr.Substring(5);
					break;

				case 14:
					if (mask.Substring(5,5).Equals("#####") && !AllDigits(mask.Substring(10,4)))
						return inStr.Substring(0,5) + inStr.Substring(5) + s1;

					if (mask.Substring(5,4).Equals("####") && !AllDigits(mask.Substring(9,5)))
						return inStr.Substring(0,5) + s1 + inStr.Substring(5);
					break;

				// A full 15-character input is returned unchanged when positions 5–9 are digits
				// and the suffix holds a non-digit.
				case 15:
					if (mask.Substring(5,5).Equals("#####") && !AllDigits(mask.Substring(10,5)))
						return inStr;
					break;
			}

			errorMessage = inStr + ": Invalid Scott/Catalog Format (Reference 004).";
			return inStr;
		}

		/// <summary>
		/// Lays out digit-first inputs that matched no prefix table. The prefix field stays blank,
		/// the leading digit run is right-aligned to end at position 9, and the rest follows from
		/// position 10. The longest run is tested first, so the first match gives the run length.
		/// Inputs longer than ten characters have no layout and are rejected.
		/// </summary>
		private string Alpha0Check(string inStr, string mask, int sctSize)
		{
			switch(sctSize)
			{ 
				// For example, "1A" gives nine blanks, "1A" and four blanks.
				case 2:
					if (mask.StartsWith("#")) return s5 + s4 + inStr + s4;
					break;

				case 3:
					if (mask.StartsWith("##")) return s5 + s3 + inStr + s4;
					if (mask.StartsWith("#")) return s5 + s4 + inStr + s3;
					break;

				case 4:
					if (mask.StartsWith("###")) return s5 + s2 + inStr + s4;
					if (mask.StartsWith("##")) return s5 + s3 + inStr + s3;
					if (mask.StartsWith("#")) return s5 + s4 + inStr + s2;
					break;

				case 5:
					if (mask.StartsWith("####")) return s5 + s1 + inStr + s4;
					if (mask.StartsWith("###")) return s5 + s2 + inStr + s3;
					if (mask.StartsWith("##")) return s5 + s3 + inStr + s2;
					if (mask.StartsWith("#")) return s5 + s4 + inStr + s1;
					break;

				// For example, "12ABCD" gives eight blanks, "12ABCD" and one blank, with the
				// digits at positions 8–9.
				case 6:
					if (mask.StartsWith("#####")) return s5 + inStr + s4;
					if (mask.StartsWith("####")) return s5 + s1 + inStr + s3;
					if (mask.StartsWith("###")) return s5 + s2 + inStr + s2;
					if (mask.StartsWith("##")) return s5 + s3 + inStr + s1;
					if (mask.StartsWith("#")) return s5 + s4 + inStr;
					break;

				case 7:
					if (mask.StartsWith("#####")) return s5 + inStr + s3;
					if (mask.StartsWith("####")) return s5 + s1 + inStr + s2;
					if (mask.StartsWith("###")) return s5 + s2 + inStr + s1;
					if (mask.StartsWith("##")) return s5 + s3 + inStr;
					break;

				case 8:
					if (mask.StartsWith("#####")) return s5 + inStr + s2;
					if (mask.StartsWith("####")) return s5 + s1 + inStr + s1;
					if (mask.StartsWith("###")) return s5 + s2 + inStr;
					break;

				case 9:
					if (mask.StartsWith("#####")) return s5 + inStr + s1;
					if (mask.StartsWith("####")) return s5 + s1 + inStr;
					break;

				// With ten characters, five digits and five suffix characters fill positions 5–14.
				case 10:
					if (mask.StartsWith("#####")) return s5 + inStr;
					break;
			}

			errorMessage = inStr + ": Invalid Scott/Catalog Format (Reference 005).";
			return inStr;
		}

		/// <summary>
		/// Places a one-letter prefix at position 4 after four blanks, with the digits
		/// right-aligned to end at position 9 and any remainder from position 10, so "C12" gives "
		/// C   12     ". Larger sizes drop the short runs because at most five characters may
		/// follow the run.
		/// </summary>
		private string Alpha1Check(string inStr, string mask, int sctSize)
		{
			switch(sctSize)
			{
				// An all-letter pair such as "AB" reaches this case and fails, since position 1 is
				// not a digit.
				case 2:
					if (mask.Substring(1,1).Equals("#")) return s4 + inStr.Substring(0,1) + s4 + inStr.Substring(1) + s5;
					break;

				case 3:
					if (mask.Substring(1,2).Equals("##")) return s4 + inStr.Substring(0,1) + s3 + inStr.Substring(1) + s5;
					if (mask.Substring(1,1).Equals("#")) return s4 + inStr.Substring(0,1) + s4 + inStr.Substring(1) + s4;
					break;

				case 4:
					if (mask.Substring(1,3).Equals("###")) return s4 + inStr.Substring(0,1) + s2 + inStr.Substring(1) + s5;
					if (mask.Substring(1,2).Equals("##")) return s4 + inStr.Substring(0,1) + s3 + inStr.Substring(1) + s4;
					if (mask.Substring(1,1).Equals("#")) return s4 + inStr.Substring(0,1) + s4 + inStr.Substring(1) + s3;
					break;

				case 5:
					if (mask.Substring(1,4).Equals("####")) return s4 + inStr.Substring(0,1) + s1 + inStr.Substring(1) + s5;
					if (mask.Substring(1,3).Equals("###")) return s4 + inStr.Substring(0,1) + s2 + inStr.Substring(1) + s4;
					if (mask.Substring(1,2).Equals("##")) return s4 + inStr.Substring(0,1) + s3 + inStr.Substring(1) + s3;
					if (mask.Substring(1,1).Equals("#")) return s4 + inStr.Substring(0,1) + s4 + inStr.Substring(1) + s2;
					break;

				case 6:
					if (mask.Substring(1,5).Equals("#####")) return s4 + inStr.Substring(0,1) + inStr.Substring(1) + s5;
					if (mask.Substring(1,4).Equals("####")) return s4 + inStr.Substring(0,1) + s1 + inStr.Substring(1) + s4;
					if (mask.Substring(1,3).Equals("###")) return s4 + inStr.Substring(0,1) + s2 + inStr.Substring(1) + s3;
					if (mask.Substring(1,2).Equals("##")) return s4 + inStr.Substring(0,1) + s3 + inStr.Substring(1) + s2;
					if (mask.Substring(1,1).Equals("#")) return s4 + inStr.Substring(0,1) + s4 + inStr.Substring(1) + s1;
					break;

				case 7:
					if (mask.Substring(1,5).Equals("#####")) return s4 + inStr.Substring(0,1) + inStr.Substring(1) + s4;
					if (mask.Substring(1,4).Equals("####")) return s4 + inStr.Substring(0,1) + s1 + inStr.Substring(1) + s3;
					if (mask.Substring(1,3).Equals("###")) return s4 + inStr.Substring(0,1) + s2 + inStr.Substring(1) + s2;
					if (mask.Substring(1,2).Equals("##")) return s4 + inStr.Substring(0,1) + s3 + inStr.Substring(1) + s1;
					if (mask.Substring(1,1).Equals("#")) return s4 + inStr.Substring(0,1) + s4 + inStr.Substring(1);
					break;

				case 8:
					if (mask.Substring(1,5).Equals("#####")) return s4 + inStr.Substring(0,1) + inStr.Substring(1) + s3;
					if (mask.Substring(1,4).Equals("####")) return s4 + inStr.Substring(0,1) + s1 + inStr.Substring(1) + s2;
					if (mask.Substring(1,3).Equals("###")) return s4 + inStr.Substring(0,1) + s2 + inStr.Substring(1) + s1;
					if (mask.Substring(1,2).Equals("##")) return s4 + inStr.Substring(0,1) + s3 + inStr.Substring(1);
					break;

				case 9:
					if (mask.Substring(1,5).Equals("#####")) return s4 + inStr.Substring(0,1) + inStr.Substring(1) + s2;
					if (mask.Substring(1,4).Equals("####")) return s4 + inStr.Substring(0,1) + s1 + inStr.Substring(1) + s1;
					if (mask.Substring(1,3).Equals("###")) return s4 + inStr.Substring(0,1) + s2 + inStr.Substring(1);
					break;

				case 10:
					if (mask.Substring(1,5).Equals("#####")) return s4 + inStr.Substring(0,1) + inStr.Substring(1) + s1;
					if (mask.Substring(1,4).Equals("####")) return s4 + inStr.Substring(0,1) + s1 + inStr.Substring(1);
					break;

				case 11:
					if (mask.Substring(1,5).Equals("#####")) return s4 + inStr.Substring(0,1) + inStr.Substring(1);
					break;
			}

			errorMessage = inStr + ": Invalid Scott/Catalog Format (Reference 006).";
			return inStr;
		}

		/// <summary>
		/// Places a two-letter prefix at positions 3–4 after three blanks, with the same digit and
		/// suffix placement, so "SC12" gives "   SC   12     ".
		/// </summary>
		private string Alpha2Check(string inStr, string mask, int sctSize)
		{
			switch(sctSize)
			{
				case 3:
					if (mask.Substring(2,1).Equals("#")) return s3 + inStr.Substring(0,2) + s4 + inStr.Substring(2) + s5;
					break;

				case 4:
					if (mask.Substring(2,2).Equals("##")) return s3 + inStr.Substring(0,2) + s3 + inStr.Substring(2) + s5;
					if (mask.Substring(2,1).Equals("#")) return s3 + inStr.Substring(0,2) + s4 + inStr.Substring(2) + s4;
					break;

				case 5:
					if (mask.Substring(2,3).Equals("###")) return s3 + inStr.Substring(0,2) + s2 + inStr.Substring(2) + s5;
					if (mask.Substring(2,2).Equals("##")) return s3 + inStr.Substring(0,2) + s3 + inStr.Substring(2) + s4;
					if (mask.Substring(2,1).Equals("#")) return s3 + inStr.Substring(0,2) + s4 + inStr.Substring(2) + s3;
					break;

				case 6:
					if (mask.Substring(2,4).Equals("####")) return s3 + inStr.Substring(0,2) + s1 + inStr.Substring(2) + s5;
					if (mask.Substring(2,3).Equals("###")) return s3 + inStr.Substring(0,2) + s2 + inStr.Substring(2) + s4;
					if (mask.Substring(2,2).Equals("##")) return s3 + inStr.Substring(0,2) + s3 + inStr.Substring(2) + s3;
					if (mask.Substring(2,1).Equals("#")) return s3 + inStr.Substring(0,2) + s4 + inStr.Substring(2) + s2;
					break;

				case 7:
					if (mask.Substring(2,5).Equals("#####")) return s3 + inStr.Substring(0,2) + inStr.Substring(2) + s5;
					if (mask.Substring(2,4).Equals("####")) return s3 + inStr.Substring(0,2) + s1 + inStr.Substring(2) + s4;
					if (mask.Substring(2,3).Equals("###")) return s3 + inStr.Substring(0,2) + s2 + inStr.Substring(2) + s3;
					if (mask.Substring(2,2).Equals("##")) return s3 + inStr.Substring(0,2) + s3 + inStr.Substring(2) + s2;
					if (mask.Substring(2,1).Equals("#")) return s3 + inStr.Substring(0,2) + s4 + inStr.Substring(2) + s1;
					break;

				case 8:
					if (mask.Substring(2,5).Equals("#####")) return s3 + inStr.Substring(0,2) + inStr.Substring(2) + s4;
					if (mask.Substring(2,4).Equals("####")) return s3 + inStr.Substring(0,2) + s1 + inStr.Substring(2) + s3;
					if (mask.Substring(2,3).Equals("###")) return s3 + inStr.Substring(0,2) + s2 + inStr.Substring(2) + s2;
					if (mask.Substring(2,2).Equals("##")) return s3 + inStr.Substring(0,2) + s3 + inStr.Substring(2) + s1;
					if (mask.Substring(2,1).Equals("#")) return s3 + inStr.Substring(0,2) + s4 + inStr.Substring(2);
					break;

				case 9:
					if (mask.Substring(2,5).Equals("#####")) return s3 + inStr.Substring(0,2) + inStr.Substring(2) + s3;
					if (mask.Substring(2,4).Equals("####")) return s3 + inStr.Substring(0,2) + s1 + inStr.Substring(2) + s2;
					if (mask.Substring(2,3).Equals("###")) return s3 + inStr.Substring(0,2) + s2 + inStr.Substring(2) + s1;
					if (mask.Substring(2,2).Equals("##")) return s3 + inStr.Substring(0,2) + s3 + inStr.Substring(2);
					break;

				case 10:
					if (mask.Substring(2,5).Equals("#####")) return s3 + inStr.Substring(0,2) + inStr.Substring(2) + s2;
					if (mask.Substring(2,4).Equals("####")) return s3 + inStr.Substring(0,2) + s1 + inStr.Substring(2) + s1;
					if (mask.Substring(2,3).Equals("###")) return s3 + inStr.Substring(0,2) + s2 + inStr.Substring(2);
					break;

				case 11:
					if (mask.Substring(2,5).Equals("#####")) return s3 + inStr.Substring(0,2) + inStr.Substring(2) + s1;
					if (mask.Substring(2,4).Equals("####")) return s3 + inStr.Substring(0,2) + s1 + inStr.Substring(2);
					break;

				case 12:
					if (mask.Substring(2,5).Equals("#####")) return s3 + inStr.Substring(0,2) + inStr.Substring(2);
					break;
			}

			errorMessage = inStr + ": Invalid Scott/Catalog Format (Reference 007).";
			return inStr;
		}

		/// <summary>
		/// Places a three-letter prefix at positions 2–4 after two blanks, so "ABC1" gives "  ABC
		/// 1     ".
		/// </summary>
		private string Alpha3Check(string inStr, string mask, int sctSize)
		{
			switch(sctSize)
			{
				case 4:
					if (mask.Substring(3,1).Equals("#")) return s2 + inStr.Substring(0,3) + s4 + inStr.Substring(3) + s5;
					break;

				case 5:
					if (mask.Substring(3,2).Equals("##")) return s2 + inStr.Substring(0,3) + s3 + inStr.Substring(3) + s5;
					if (mask.Substring(3,1).Equals("#")) return s2 + inStr.Substring(0,3) + s4 + inStr.Substring(3) + s4;
					break;

				case 6:
					if (mask.Substring(3,3).Equals("###")) return s2 + inStr.Substring(0,3) + s2 + inStr.Substring(3) + s5;
					if (mask.Substring(3,2).Equals("##")) return s2 + inStr.Substring(0,3) + s3 + inStr.Substring(3) + s4;
					if (mask.Substring(3,1).Equals("#")) return s2 + inStr.Substring(0,3) + s4 + inStr.Substring(3) + s3;
					break;

				case 7:
					if (mask.Substring(3,4).Equals("####")) return s2 + inStr.Substring(0,3) + s1 + inStr.Substring(3) + s5;
					if (mask.Substring(3,3).Equals("###")) return s2 + inStr.Substring(0,3) + s2 + inStr.Substring(3) + s4;
					if (mask.Substring(3,2).Equals("##")) return s2 + inStr.Substring(0,3) + s3 + inStr.Substring(3) + s3;
					if (mask.Substring(3,1).Equals("#")) return s2 + inStr.Substring(0,3) + s4 + inStr.Substring(3) + s2;
					break;

				case 8:
					// With five digits the prefix and digits are contiguous, so the whole input
					// follows the two blanks.
					if (mask.Substring(3,5).Equals("#####")) return s2 + inStr + s5;
					if (mask.Substring(3,4).Equals("####")) return s2 + inStr.Substring(0,3) + s1 + inStr.Substring(3) + s4;
					if (mask.Substring(3,3).Equals("###")) return s2 + inStr.Substring(0,3) + s2 + inStr.Substring(3) + s3;
					if (mask.Substring(3,2).Equals("##")) return s2 + inStr.Substring(0,3) + s3 + inStr.Substring(3) + s2;
					if (mask.Substring(3,1).Equals("#")) return s2 + inStr.Substring(0,3) + s4 + inStr.Substring(3) + s1;
					break;

				case 9:
					if (mask.Substring(3,5).Equals("#####")) return s2 + inStr + s4;
					if (mask.Substring(3,4).Equals("####")) return s2 + inStr.Substring(0,3) + s1 + inStr.Substring(3) + s3;
					if (mask.Substring(3,3).Equals("###")) return s2 + inStr.Substring(0,3) + s2 + inStr.Substring(3) + s2;
					if (mask.Substring(3,2).Equals("##")) return s2 + inStr.Substring(0,3) + s3 + inStr.Substring(3) + s1;
					if (mask.Substring(3,1).Equals("#")) return s2 + inStr.Substring(0,3) + s4 + inStr.Substring(3);
					break;

				case 10:
					if (mask.Substring(3,5).Equals("#####")) return s2 + inStr + s3;
					if (mask.Substring(3,4).Equals("####")) return s2 + inStr.Substring(0,3) + s1 + inStr.Substring(3) + s2;
					if (mask.Substring(3,3).Equals("###")) return s2 + inStr.Substring(0,3) + s2 + inStr.Substring(3) + s1;
					if (mask.Substring(3,2).Equals("##")) return s2 + inStr.Substring(0,3) + s3 + inStr.Substring(3);
					break;

				case 11:
					if (mask.Substring(3,5).Equals("#####")) return s2 + inStr + s2;
					if (mask.Substring(3,4).Equals("####")) return s2 + inStr.Substring(0,3) + s1 + inStr.Substring(3) + s1;
					if (mask.Substring(3,3).Equals("###")) return s2 + inStr.Substring(0,3) + s2 + inStr.Substring(3);
					break;

				case 12:
					if (mask.Substring(3,5).Equals("#####")) return s2 + inStr + s1;
					if (mask.Substring(3,4).Equals("####")) return s2 + inStr.Substring(0,3) + s1 + inStr.Substring(3);
					break;

				case 13:
					if (mask.Substring(3,5).Equals("#####")) return s2 + inStr;
					break;
			}

			errorMessage = inStr + ": Invalid Scott/Catalog Format (Reference 008).";
			return inStr;
		}

		/// <summary>
		/// Places a four-letter prefix at positions 1–4 after one blank, so "ABCD5" gives " ABCD
		/// 5     ". For sizes 5 to 7, a "CVUX" prefix starts at position 0 with the blank after it,
		/// so "CVUX5" gives "CVUX     5     ".
		/// </summary>
		private string Alpha4Check(string inStr, string mask, int sctSize)
		{
			switch(sctSize)
			{
				case 5:
					if (inStr.Substring(0,4).Equals("CVUX") && mask.Substring(4,1).Equals("#"))
						return inStr.Substring(0,4) + s1 + s4 + inStr.Substring(4) + s5;

					if (mask.Substring(4,1).Equals("#")) return s1 + inStr.Substring(0,4) + s4 + inStr.Substring(4) + s5;
					break;

				case 6:
					if (inStr.Substring(0,4).Equals("CVUX") && mask.Substring(4,2).Equals("##"))
						return inStr.Substring(0,4) + s1 + s3 + inStr.Substring(4,2) + s5;

					// When a letter follows the single digit, "CVUX5A" gives "CVUX     5A    ".
					if (inStr.Substring(0,4).Equals("CVUX") && !AllDigits(mask.Substring(4,2)))
						return inStr.Substring(0,4) + s1 + s4 + inStr.Substring(4,1) + inStr.Substring(5,1) + s4;

					if (mask.Substring(4,2).Equals("##")) return s1 + inStr.Substring(0,4) + s3 + inStr.Substring(4) + s5;
					if (mask.Substring(4,1).Equals("#")) return s1 + inStr.Substring(0,4) + s4 + inStr.Substring(4) + s4;
					break;

				case 7:
					if (inStr.Substring(0,4).Equals("CVUX") && mask.Substring(4,3).Equals("###"))
						return inStr.Substring(0,4) + s1 + s2 + inStr.Substring(4,3) + s5;

					if (inStr.Substring(0,4).Equals("CVUX") && !AllDigits(mask.Substring(4,3)))
						return inStr.Substring(0,4) + s1 + s3 + inStr.Substring(4,2) + inStr.Substring(6,1) + s4;

					if (mask.Substring(4,3).Equals("###")) return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4) + s5;
					if (mask.Substring(4,2).Equals("##")) return s1 + inStr.Substring(0,4) + s3 + inStr.Substring(4) + s4;
					if (mask.Substring(4,1).Equals("#")) return s1 + inStr.Substring(0,4) + s4 + inStr.Substring(4) + s3;
					break;

				case 8:
					if (mask.Substring(4,4).Equals("####")) return s1 + inStr.Substring(0,4) + s1 + inStr.Substring(4) + s5;
					if (mask.Substring(4,3).Equals("###")) return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4) + s4;
					if (mask.Substring(4,2).Equals("##")) return s1 + inStr.Substring(0,4) + s3 + inStr.Substring(4) + s3;
					if (mask.Substring(4,1).Equals("#")) return s1 + inStr.Substring(0,4) + s4 + inStr.Substring(4) + s2;
					break;

				case 9:
					if (mask.Substring(4,5).Equals("#####")) return s1 + inStr + s5;
					if (mask.Substring(4,4).Equals("####")) return s1 + inStr.Substring(0,4) + s1 + inStr.Substring(4) + s4;
					if (mask.Substring(4,3).Equals("###")) return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4) + s3;
					if (mask.Substring(4,2).Equals("##")) return s1 + inStr.Substring(0,4) + s3 + inStr.Substring(4) + s2;
					if (mask.Substring(4,1).Equals("#")) return s1 + inStr.Substring(0,4) + s4 + inStr.Substring(4) + s1;
					break;

				case 10:
					if (mask.Substring(4,5).Equals("#####")) return s1 + inStr + s4;
					if (mask.Substring(4,4).Equals("####")) return s1 + inStr.Substring(0,4) + s1 + inStr.Substring(4) + s3;
					if (mask.Substring(4,3).Equals("###")) return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4) + s2;
					if (mask.Substring(4,2).Equals("##")) return s1 + inStr.Substring(0,4) + s3 + inStr.Substring(4) + s1;
					if (mask.Substring(4,1).Equals("#")) return s1 + inStr.Substring(0,4) + s4 + inStr.Substring(4);
					break;

				case 11:
					if (mask.Substring(4,5).Equals("#####")) return s1 + inStr + s3;
					if (mask.Substring(4,4).Equals("####")) return s1 + inStr.Substring(0,4) + s1 + inStr.Substring(4) + s2;
					if (mask.Substring(4,3).Equals("###")) return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4) + s1;
					if (mask.Substring(4,2).Equals("##")) return s1 + inStr.Substring(0,4) + s3 + inStr.Substring(4);
					break;

				case 12:
					if (mask.Substring(4,5).Equals("#####")) return s1 + inStr + s2;
					if (mask.Substring(4,4).Equals("####")) return s1 + inStr.Substring(0,4) + s1 + inStr.Substring(4) + s1;
					if (mask.Substring(4,3).Equals("###")) return s1 + inStr.Substring(0,4) + s2 + inStr.Substring(4);
					break;

				case 13:
					if (mask.Substring(4,5).Equals("#####")) return s1 + inStr.Substring(0,4) + inStr.Substring(4) + s1;
					if (mask.Substring(4,4).Equals("####")) return s1 + inStr.Substring(0,4) + s1 + inStr.Substring(4);
					break;

				case 14:
					if (mask.Substring(4,5).Equals("#####")) return s1 + inStr;
					break;
			}

			errorMessage = inStr + ": Invalid Scott/Catalog Format (Reference 009).";
			return inStr;
		}

		/// <summary>
		/// Fills positions 0–4 with the five-letter prefix, and the sixth character must be a
		/// digit, so "ABCDEF" is rejected. For example, "ABCDE1" gives "ABCDE    1     ".
		/// </summary>
		private string Alpha5Check(string inStr, string mask, int sctSize)
		{
			switch(sctSize)
			{
				case 6:
					if (mask.Substring(5,1).Equals("#")) return inStr.Substring(0,5) + s4 + inStr.Substring(5) + s5;
					break;

				case 7:
					if (mask.Substring(5,2).Equals("##")) return inStr.Substring(0,5) + s3 + inStr.Substring(5) + s5;
					if (mask.Substring(5,1).Equals("#")) return inStr.Substring(0,5) + s4 + inStr.Substring(5) + s4;
					break;

				case 8:
					if (mask.Substring(5,3).Equals("###")) return inStr.Substring(0,5) + s2 + inStr.Substring(5) + s5;
					if (mask.Substring(5,2).Equals("##")) return inStr.Substring(0,5) + s3 + inStr.Substring(5) + s4;
					if (mask.Substring(5,1).Equals("#")) return inStr.Substring(0,5) + s4 + inStr.Substring(5) + s3;
					break;

				case 9:
					if (mask.Substring(5,4).Equals("####")) return inStr.Substring(0,5) + s1 + inStr.Substring(5) + s5;
					if (mask.Substring(5,3).Equals("###")) return inStr.Substring(0,5) + s2 + inStr.Substring(5) + s4;
					if (mask.Substring(5,2).Equals("##")) return inStr.Substring(0,5) + s3 + inStr.Substring(5) + s3;
					if (mask.Substring(5,1).Equals("#")) return inStr.Substring(0,5) + s4 + inStr.Substring(5) + s2;
					break;
		
				case 10:
					if (mask.Substring(5,5).Equals("#####")) return inStr.Substring(0,5) + inStr.Substring(5) + s5;
					if (mask.Substring(5,4).Equals("####")) return inStr.Substring(0,5) + s1 + inStr.Substring(5) + s4;
					if (mask.Substring(5,3).Equals("###")) return inStr.Substring(0,5) + s2 + inStr.Substring(5) + s3;
					if (mask.Substring(5,2).Equals("##")) return inStr.Substring(0,5) + s3 + inStr.Substring(5) + s2;
					if (mask.Substring(5,1).Equals("#")) return inStr.Substring(0,5) + s4 + inStr.Substring(5) + s1;
					break;

				case 11:
					if (mask.Substring(5,5).Equals("#####")) return inStr.Substring(0,5) + inStr.Substring(5) + s4;
					if (mask.Substring(5,4).Equals("####")) return inStr.Substring(0,5) + s1 + inStr.Substring(5) + s3;
					if (mask.Substring(5,3).Equals("###")) return inStr.Substring(0,5) + s2 + inStr.Substring(5) + s2;
					if (mask.Substring(5,2).Equals("##")) return inStr.Substring(0,5) + s3 + inStr.Substring(5) + s1;
					if (mask.Substring(5,1).Equals("#")) return inStr.Substring(0,5) + s4 + inStr.Substring(5);
					break;

				case 12:
					if (mask.Substring(5,5).Equals("#####")) return inStr.Substring(0,5) + inStr.Substring(5) + s3;
					if (mask.Substring(5,4).Equals("####")) return inStr.Substring(0,5) + s1 + inStr.Substring(5) + s2;
					if (mask.Substring(5,3).Equals("###")) return inStr.Substring(0,5) + s2 + inStr.Substring(5) + s1;
					if (mask.Substring(5,2).Equals("##")) return inStr.Substring(0,5) + s3 + inStr.Substring(5);
					break;

				case 13:
					if (mask.Substring(5,5).Equals("#####")) return inStr.Substring(0,5) + inStr.Substring(5) + s2;
					if (mask.Substring(5,4).Equals("####")) return inStr.Substring(0,5) + s1 + inStr.Substring(5) + s1;
					if (mask.Substring(5,3).Equals("###")) return inStr.Substring(0,5) + s2 + inStr.Substring(5);
					break;

				case 14:
					if (mask.Substring(5,5).Equals("#####")) return inStr.Substring(0,5) + inStr.Substring(5) + s1;
					if (mask.Substring(5,4).Equals("####")) return inStr.Substring(0,5) + s1 + inStr.Substring(5);
					break;

				// Fifteen characters are returned as they are when positions 5–9 are digits.
				case 15:
					if (mask.Substring(5,5).Equals("#####")) return inStr.Substring(0,5) + inStr.Substring(5);
					break;

			}

			errorMessage = inStr + ": Invalid Scott/Catalog Format (Reference 010).";
			return inStr;
		}

	}
}
