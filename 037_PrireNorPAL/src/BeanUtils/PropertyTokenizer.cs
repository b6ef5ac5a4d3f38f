using System;

namespace PrireNor.PAL.BeanUtils
{
	/// <summary>
	/// Wrapper for XPATH
	/// </summary>
	public class PropertyTokenizer
	{
		/// <summary>
		/// Xpath string
		/// </summary>
		private string currentPath;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="xpath">XPath</param>
		public PropertyTokenizer(string xpath)
		{
			currentPath=xpath;
		}
		
		/// <summary>
		/// Verifies separators
		/// </summary>
		/// <returns>index</returns>
		private int nextDot()
		{
			// Returns the index at which the first token ends. For "a.b" it is 1. For "a[1].b" it
			// is 4, the index just past ']'. For "a[1]" it is -1 because there is no dot.
			int dotIndex=-1;
			int firstDot = currentPath.IndexOf('.');
			int firstOpenBracket = currentPath.IndexOf('[');
			if(firstDot>-1) 
			{
				// A dot before any bracket wins outright.
				if(firstDot<firstOpenBracket || firstOpenBracket == -1) 
				{
					dotIndex=firstDot;
					return dotIndex;
				}
			}
			if(firstDot>-1 && firstDot>firstOpenBracket) 
			{
				// Only the first ']' in the whole path counts, so nested brackets before a dot cut
				// the token early.
				dotIndex=currentPath.IndexOf(']')+1;
			}
			return dotIndex;
		}
	
		/// <summary>
		/// Verifies if exists more tokens
		/// </summary>
		public bool hasMoreTokens()
		{
			// Both null and the empty string mean the path is used up.
			if (string.IsNullOrEmpty(currentPath))
			    return false;
			return true;
		}

		/// <summary>
		/// Gets the curren path
		/// </summary>
		/// <returns>Current path</returns>
		public string getCurrentPath()
		{
			return currentPath;
		}
		
		/// <summary>
		/// Gets the next token
		/// </summary>
		/// <returns>path</returns>
		public string nextToken()
		{
			int ndot=nextDot();
			string retVal;
			if(ndot>-1)
			{
				retVal=currentPath.Substring(0,ndot);
				// Drops the separator character. For "a[1].b" the token is "a[1]" and the rest is
				// "b".
				currentPath=(ndot<currentPath.Length)?currentPath.Substring(ndot+1):string.Empty;
			}
			else
			{
				retVal=currentPath;
				currentPath="";
			}
			return retVal;
		}
		
	}
}
