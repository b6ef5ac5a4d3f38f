/*
 * Builds one shared trie that maps every accepted operator spelling to an OperatorToken carrying
 * its precedence and a creation code. The static constructor creates the parenthesis and minus
 * tokens before the instance, because the private constructor registers them. Symbolic operators
 * are stored as written, while word operators go through AddMassiveOperatorToken, which registers
 * every mix of upper and lower case. Lookup goes character by character: CanBeOperator tells
 * whether a buffer is a path in the trie, and GetOperatorToken returns the token stored at its
 * end.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Util
{
	public class OperatorTokenHashTable : CharHashTable
	{
		public static Token OPEN_PARENTHESIS;
		public static Token CLOSE_PARENTHESIS;
		public static Token SUBSTRACT_TOKEN;
		private static OperatorTokenHashTable instance;
		static OperatorTokenHashTable()
		{
			OPEN_PARENTHESIS = new Token("(");
			CLOSE_PARENTHESIS = new Token(")");
			SUBSTRACT_TOKEN = new Token("-");
			instance = new OperatorTokenHashTable();
		}
		private OperatorTokenHashTable()
		{
			//Not operators!
			AddOperatorToken(new OperatorToken(OPEN_PARENTHESIS, 0, (int)OperatorCreationCode.OPEN_PARENTHESIS));
			AddOperatorToken(new OperatorToken(CLOSE_PARENTHESIS, 0, (int)OperatorCreationCode.OPEN_PARENTHESIS));
			// Logical Not and null validation
			AddOperatorToken(new OperatorToken(new Token("!"), 5, (int)OperatorCreationCode.NOT));
			// The numbers set binding strength: 5 here, 10 for * and /, 20 for + and -, 30 for
			// comparisons, 40 for AND and 50 for OR. The parser reduces smaller numbers first, so
			// these bind tightest and OR loosest.
			AddMassiveOperatorToken(new OperatorToken(new Token("is null"), 5, (int)OperatorCreationCode.IS_NULL));
			AddMassiveOperatorToken(new OperatorToken(new Token("is not null"), 5, (int)OperatorCreationCode.IS_NOT_NULL));

			// Arithmetic operators
			AddOperatorToken(new OperatorToken(new Token("*"), 10, (int)OperatorCreationCode.MULTIPLY));
			AddOperatorToken(new OperatorToken(new Token("/"), 10, (int)OperatorCreationCode.DIVIDE));
			AddOperatorToken(new OperatorToken(new Token("+"), 20, (int)OperatorCreationCode.ADD));
			AddOperatorToken(new OperatorToken(new Token("-"), 20, (int)OperatorCreationCode.SUBSTRACT));

			// Comparators
			AddOperatorToken(new OperatorToken(new Token("="), 30, (int)OperatorCreationCode.EQUALS));
			// '=' and '==' share one creation code, as do '!=' and '<>', so each pair builds the
			// same operator kind.
			AddOperatorToken(new OperatorToken(new Token("=="), 30, (int)OperatorCreationCode.EQUALS));
			AddOperatorToken(new OperatorToken(new Token("!="), 30, (int)OperatorCreationCode.NOT_EQUALS));
			AddOperatorToken(new OperatorToken(new Token("<>"), 30, (int)OperatorCreationCode.NOT_EQUALS));
			AddOperatorToken(new OperatorToken(new Token(">"), 30, (int)OperatorCreationCode.GREATER_THAN));
			AddOperatorToken(new OperatorToken(new Token(">="), 30, (int)OperatorCreationCode.GREATER_THAN_EQUALS));
			AddOperatorToken(new OperatorToken(new Token("<"), 30, (int)OperatorCreationCode.LESS_THAN));
			AddOperatorToken(new OperatorToken(new Token("<="), 30, (int)OperatorCreationCode.LESS_THAN_EQUALS));
			AddOperatorToken(new OperatorToken(new Token("<="), 30, (int)OperatorCreationCode.LESS_THAN_EQUALS));
			AddMassiveOperatorToken(new OperatorToken(new Token("like"), 30, (int)OperatorCreationCode.LIKE));
			AddMassiveOperatorToken(new OperatorToken(new Token("in"), 30, (int)OperatorCreationCode.IN));

			// Logical operators
			AddOperatorToken(new OperatorToken(new Token("&&"), 40, (int)OperatorCreationCode.AND));
			// Word forms match in any case, such as "And" or "aND"; the symbolic "&&" and "||" map
			// to the same codes.
			AddMassiveOperatorToken(new OperatorToken(new Token("and"), 40, (int)OperatorCreationCode.AND));

			AddOperatorToken(new OperatorToken(new Token("||"), 50, (int)OperatorCreationCode.OR));
			AddMassiveOperatorToken(new OperatorToken(new Token("or"), 50, (int)OperatorCreationCode.OR));
		}
		public static OperatorTokenHashTable Instance => instance;
		/// <summary>
		/// True when the buffer is a path in the trie, which includes prefixes of longer operators.
		/// "&lt;", "i" and "is" all pass, though "is" is not a complete operator.
		/// </summary>
		public bool CanBeOperator(char[] charBuffer)
		{
			if (charBuffer.Length == 0)
			{
				return false;
			}
			// Characters are used directly as indexes into 256-slot arrays, so a character at or
			// above 256 cannot be part of an operator.
			CharNode[] hashNode = array;
			for (int i = 0; i < charBuffer.Length; i++)
			{
				char c = charBuffer[i];
				if (c >= hashNode.Length)
				{
					return false;
				}
				CharNode cNode =  hashNode[c];
				if (cNode == null) 
				{
					return false;
				}
				hashNode = cNode.HashTable.Array;
			}
			return true;
		}
		/// <summary>
		/// Returns the token only for a complete spelling. A prefix such as "is" reaches a node
		/// with a null value and yields null, as does an empty buffer or a character outside the
		/// table.
		/// </summary>
		public OperatorToken GetOperatorToken(char[] charBuffer)
		{
			if (charBuffer.Length == 0) 
			{
				return null;
			}
			CharNode[] hashNode = array;
			CharNode cNode = null;
			for (int i = 0; i < charBuffer.Length; i++) 
			{
				char c = charBuffer[i];
				if (c >= hashNode.Length)
				{
					return null;
				}
				cNode = hashNode[c];
				if (cNode == null)
				{
					return null;
				}
				hashNode = cNode.HashTable.Array;
			}
			return cNode.Value as OperatorToken;
		}
		private void AddOperatorToken(OperatorToken operatorToken)
		{
			Add(operatorToken.Representation, operatorToken);
		}
		private void AddMassiveOperatorToken(OperatorToken operatorToken)
		{
			char[] characters = operatorToken.ToString().ToLower().ToCharArray();
			// There are 2^Length case masks: "and" gives 8 variants, and "is not null" gives 2048
			// with repeats, since changing a space's case leaves it the same.
			int numCombinations = (int) System.Math.Pow(2, operatorToken.Length);
			for (int i = 0; i < numCombinations; i++)
			{
				// copyCharacters is the same array as characters and is rewritten in full each
				// round. The Token constructor copies it, so every registered token keeps its own
				// spelling.
				char[] copyCharacters = characters;
				int[] binaryNum = getBinary(i, operatorToken.Length);
				for(int j = 0; j < operatorToken.Length; j++)
				{
					if (binaryNum[j] == 0) 
					{
						copyCharacters[j] = char.ToLowerInvariant(copyCharacters[j]);
					} 
					else 
					{
						copyCharacters[j] = char.ToUpperInvariant(copyCharacters[j]);
					}
				}
				AddOperatorToken(new OperatorToken(new Token(copyCharacters), operatorToken.Precedence, operatorToken.OperatorCreationCode));
			}
		}

		/// <summary>
		/// Bits come least significant first, padded with zeros to length; number must fit in
		/// length bits. For example, getBinary(5, 3) is [1, 0, 1], which turns "and" into "AnD".
		/// </summary>
		private static int[] getBinary(int number, int length) 
		{
			int[] binary = new int[length];
			int index = 0;
			while (number > 0)
			{
				binary[index] = number % 2;
				number = (int)(number / 2);
				index++;
			}
			return binary;
		}
	}
}
