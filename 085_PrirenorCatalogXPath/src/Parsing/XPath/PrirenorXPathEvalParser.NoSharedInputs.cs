namespace  Prirenor.Catalog.XPath.Parsing.XPath 
{
	using System;
using Antlr.Runtime;
	 using IList 		= System.Collections.IList;
	 using ArrayList 	= System.Collections.ArrayList;

	 using IDictionary	= System.Collections.IDictionary;
	 using Hashtable 	= System.Collections.Hashtable;

	using Antlr.Runtime.Tree;


using System.Collections.Generic;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "3.3 Nov 30, 2010 12:45:30")]
public partial class PrirenorXPathEvalParser : Parser
{
    public const int EOF = -1;
    public const int T__61 = 61;
    public const int LPAR = 4;
    public const int RPAR = 5;
    public const int LBRAC = 6;
    public const int RBRAC = 7;
    public const int MINUS = 8;
    public const int PLUS = 9;
    public const int DOT = 10;
    public const int MUL = 11;
    public const int DOTDOT = 12;
    public const int AT = 13;
    public const int COMMA = 14;
    public const int PIPE = 15;
    public const int LESS = 16;
    public const int GREATER = 17;
    public const int LESS_EQUAL = 18;
    public const int GREATER_EQUAL = 19;
    public const int EQUALS = 20;
    public const int EQUALS2 = 21;
    public const int NOTEQUALS = 22;
    public const int NOTEQUALS2 = 23;
    public const int COLON = 24;
    public const int CC = 25;
    public const int APOS = 26;
    public const int QUOT = 27;
    public const int DISTINCT_FUNCTION = 28;
    public const int RULEEXPR = 29;
    public const int FUNCTIONXPATH = 30;
    public const int COMPLEXXPATH = 31;
    public const int ABSOLUTEXPATH = 32;
    public const int RELATIVEXPATH = 33;
    public const int XPATHITEM = 34;
    public const int FILTERXPATH = 35;
    public const int EMPTYFILTER = 36;
    public const int PARENTHESES = 37;
    public const int PARAMETER = 38;
    public const int FUNCTION = 39;
    public const int Name = 40;
    public const int Whitespace = 41;
    public const int RuleId = 42;
    public const int Or = 43;
    public const int And = 44;
    public const int LikeToken = 45;
    public const int IsNull = 46;
    public const int IsNotNull = 47;
    public const int In = 48;
    public const int NotIn = 49;
    public const int String = 50;
    public const int Number = 51;
    public const int Boolean = 52;
    public const int Null = 53;
    public const int DIGIT = 54;
    public const int INTEGER = 55;
    public const int Char1 = 56;
    public const int Char2 = 57;
    public const int Is = 58;
    public const int Not = 59;
    public const int LETTER = 60;

    internal static readonly string[] tokenNames = new string[] 
    {
        "<invalid>", 
		"<EOR>", 
		"<DOWN>", 
		"<UP>", 
		"LPAR", 
		"RPAR", 
		"LBRAC", 
		"RBRAC", 
		"MINUS", 
		"PLUS", 
		"DOT", 
		"MUL", 
		"DOTDOT", 
		"AT", 
		"COMMA", 
		"PIPE", 
		"LESS", 
		"GREATER", 
		"LESS_EQUAL", 
		"GREATER_EQUAL", 
		"EQUALS", 
		"EQUALS2", 
		"NOTEQUALS", 
		"NOTEQUALS2", 
		"COLON", 
		"CC", 
		"APOS", 
		"QUOT", 
		"DISTINCT_FUNCTION", 
		"RULEEXPR", 
		"FUNCTIONXPATH", 
		"COMPLEXXPATH", 
		"ABSOLUTEXPATH", 
		"RELATIVEXPATH", 
		"XPATHITEM", 
		"FILTERXPATH", 
		"EMPTYFILTER", 
		"PARENTHESES", 
		"PARAMETER", 
		"FUNCTION", 
		"Name", 
		"Whitespace", 
		"RuleId", 
		"Or", 
		"And", 
		"LikeToken", 
		"IsNull", 
		"IsNotNull", 
		"In", 
		"NotIn", 
		"String", 
		"Number", 
		"Boolean", 
		"Null", 
		"DIGIT", 
		"INTEGER", 
		"Char1", 
		"Char2", 
		"Is", 
		"Not", 
		"LETTER", 
		"'/'"
    };

    private static readonly bool[] decisionCanBacktrack = new bool[0];

    private ITreeAdaptor adaptor;

        public PrirenorXPathEvalParser(ITokenStream input)
    		: this(input, new RecognizerSharedState()) {
    }

    public PrirenorXPathEvalParser(ITokenStream input, RecognizerSharedState state)
		: base(input, state) {
		ITreeAdaptor adaptor = null;
		CreateTreeAdaptor(ref adaptor);
		TreeAdaptor = adaptor ?? new CommonTreeAdaptor(); 
		OnCreated();
    }
		private void CreateTreeAdaptor(ref ITreeAdaptor adaptor)
		{
		}
		


    public ITreeAdaptor TreeAdaptor
    {
        get { return this.adaptor; }
        set { this.adaptor = value; }
    }

    public override string[] TokenNames { get { return PrirenorXPathEvalParser.tokenNames; } }
    public override string GrammarFileName { get { return "D:\\dv\\Supp\\100x_Dramevel\\Source\\PrivaTo\\PrireNor.Catalog\\Parsing\\Grammars\\PrirenorXPathEval.g"; } }


	protected override object RecoverFromMismatchedToken(IIntStream input, int ttype, BitSet follow)
	{
		throw new MismatchedTokenException(ttype, input);
	}

	public override object RecoverFromMismatchedSet( IIntStream input, RecognitionException e, BitSet follow)
	{
	    throw e;
	}

	protected virtual void OnCreated() {}
	protected virtual void EnterRule(string ruleName, int ruleIndex) {}
	protected virtual void LeaveRule(string ruleName, int ruleIndex) {}

	#region Rules
	public class main_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_main() {}
	protected virtual void Leave_main() {}

	// $ANTLR start "main"
	// PrirenorXPathEval.g:95:1: main : ( filterExpr | complexXpathExpr | functionXpathExpr ) EOF ;
	[GrammarRule("main")]
	public PrirenorXPathEvalParser.main_return main()
	{
		PrirenorXPathEvalParser.main_return retval = new PrirenorXPathEvalParser.main_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken EOF5 = null;
		PrirenorXPathEvalParser.filterExpr_return filterExpr1 = default(PrirenorXPathEvalParser.filterExpr_return);

		PrirenorXPathEvalParser.complexXpathExpr_return complexXpathExpr2 = default(PrirenorXPathEvalParser.complexXpathExpr_return);

		PrirenorXPathEvalParser.functionXpathExpr_return functionXpathExpr3 = default(PrirenorXPathEvalParser.functionXpathExpr_return);


		object EOF5_tree=null;

		try 
		{
		    // PrirenorXPathEval.g:95:5: ( ( filterExpr | complexXpathExpr | functionXpathExpr ) EOF )
		    // PrirenorXPathEval.g:95:7: ( filterExpr | complexXpathExpr | functionXpathExpr ) EOF
		    {
		    	root_0 = (object)adaptor.Nil();

		    	// PrirenorXPathEval.g:95:7: ( filterExpr | complexXpathExpr | functionXpathExpr )
		    	int alt1 = 3;
		    	try 
		    	{
		    	    alt1 = dfa1.Predict(input);
		    	}
		    	catch (NoViableAltException nvae) 
		    	{
		    	    throw;
		    	}
		    	switch (alt1) 
		    	{
		    	    case 1:
		    	        // PrirenorXPathEval.g:95:8: filterExpr
		    	        {
		    	        	PushFollow(Follow._filterExpr_in_main461);
		    	        	filterExpr1 = filterExpr();
		    	        	PopFollow();

		    	        	adaptor.AddChild(root_0, filterExpr1.Tree);

		    	        }
		    	        break;
		    	    case 2:
		    	        // PrirenorXPathEval.g:96:5: complexXpathExpr
		    	        {
		    	        	PushFollow(Follow._complexXpathExpr_in_main471);
		    	        	complexXpathExpr2 = complexXpathExpr();
		    	        	PopFollow();

		    	        	adaptor.AddChild(root_0, complexXpathExpr2.Tree);

		    	        }
		    	        break;
		    	    case 3:
		    	        // PrirenorXPathEval.g:97:4: functionXpathExpr
		    	        {
		    	        	PushFollow(Follow._functionXpathExpr_in_main479);
		    	        	functionXpathExpr3 = functionXpathExpr();
		    	        	PopFollow();

		    	        	adaptor.AddChild(root_0, functionXpathExpr3.Tree);

		    	        }
		    	        break;

		    	}

		    	EOF5=(IToken)Match(input,EOF,Follow._EOF_in_main493); 
		    			EOF5_tree = (object)adaptor.Create(EOF5);
		    			adaptor.AddChild(root_0, EOF5_tree);
		    			

		    }

		    retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "main"

	public class functionXpathExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_functionXpathExpr() {}
	protected virtual void Leave_functionXpathExpr() {}

	// $ANTLR start "functionXpathExpr"
	// PrirenorXPathEval.g:133:1: functionXpathExpr : ( Name LPAR functionXPathArg RPAR -> ^( FUNCTIONXPATH Name functionXPathArg ) | DISTINCT_FUNCTION LPAR functionXPathArg RPAR -> ^( FUNCTIONXPATH DISTINCT_FUNCTION functionXPathArg ) );
	[GrammarRule("functionXpathExpr")]
	private PrirenorXPathEvalParser.functionXpathExpr_return functionXpathExpr()
	{
		PrirenorXPathEvalParser.functionXpathExpr_return retval = new PrirenorXPathEvalParser.functionXpathExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken Name8 = null;
		IToken LPAR9 = null;
		IToken RPAR11 = null;
		IToken DISTINCT_FUNCTION12 = null;
		IToken LPAR13 = null;
		IToken RPAR15 = null;
		PrirenorXPathEvalParser.functionXPathArg_return functionXPathArg10 = default(PrirenorXPathEvalParser.functionXPathArg_return);

		PrirenorXPathEvalParser.functionXPathArg_return functionXPathArg14 = default(PrirenorXPathEvalParser.functionXPathArg_return);


		object Name8_tree=null;
		object LPAR9_tree=null;
		object RPAR11_tree=null;
		object DISTINCT_FUNCTION12_tree=null;
		object LPAR13_tree=null;
		object RPAR15_tree=null;
		RewriteRuleTokenStream stream_Name = new RewriteRuleTokenStream(adaptor,"token Name");
		RewriteRuleTokenStream stream_RPAR = new RewriteRuleTokenStream(adaptor,"token RPAR");
		RewriteRuleTokenStream stream_LPAR = new RewriteRuleTokenStream(adaptor,"token LPAR");
		RewriteRuleTokenStream stream_DISTINCT_FUNCTION = new RewriteRuleTokenStream(adaptor,"token DISTINCT_FUNCTION");
		RewriteRuleSubtreeStream stream_functionXPathArg = new RewriteRuleSubtreeStream(adaptor,"rule functionXPathArg");
		try 
		{
			// PrirenorXPathEval.g:134:5: ( Name LPAR functionXPathArg RPAR -> ^( FUNCTIONXPATH Name functionXPathArg ) | DISTINCT_FUNCTION LPAR functionXPathArg RPAR -> ^( FUNCTIONXPATH DISTINCT_FUNCTION functionXPathArg ) )
			int alt2 = 2;
			try 
			{
			    int LA2_0 = input.LA(1);

			    if ( (LA2_0 == Name) )
			    {
			        alt2 = 1;
			    }
			    else if ( (LA2_0 == DISTINCT_FUNCTION) )
			    {
			        alt2 = 2;
			    }
			    else 
			    {
			        NoViableAltException nvae_d2s0 =
			            new NoViableAltException("", 2, 0, input);

			        throw nvae_d2s0;
			    }
			}
			catch ( NoViableAltException )
			{
			    throw;
			}
			switch (alt2) 
			{
			    case 1:
			        // PrirenorXPathEval.g:134:8: Name LPAR functionXPathArg RPAR
			        {
			        	Name8=(IToken)Match(input,Name,Follow._Name_in_functionXpathExpr510); 
			        	stream_Name.Add(Name8);

			        	LPAR9=(IToken)Match(input,LPAR,Follow._LPAR_in_functionXpathExpr512); 
			        	stream_LPAR.Add(LPAR9);

			        	PushFollow(Follow._functionXPathArg_in_functionXpathExpr516);
			        	functionXPathArg10 = functionXPathArg();
			        	PopFollow();

			        	stream_functionXPathArg.Add(functionXPathArg10.Tree);
			        	RPAR11=(IToken)Match(input,RPAR,Follow._RPAR_in_functionXpathExpr518); 
			        	stream_RPAR.Add(RPAR11);



			        	// AST REWRITE
			        	// elements:          Name, functionXPathArg
			        	// token labels:      
			        	// rule labels:       retval
			        	// token list labels: 
			        	// rule list labels:  
			        	// wildcard labels: 
			        	retval.Tree = root_0;
			        	RewriteRuleSubtreeStream stream_v1 = new RewriteRuleSubtreeStream(adaptor, "rule v1", functionXPathArg10!=null ? functionXPathArg10.Tree : null);
			        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

			        	root_0 = (object)adaptor.Nil();
			        	// 135:5: -> ^( FUNCTIONXPATH Name functionXPathArg )
			        	{
			        	    // PrirenorXPathEval.g:135:8: ^( FUNCTIONXPATH Name functionXPathArg )
			        	    {
			        	    object root_1 = (object)adaptor.Nil();
			        	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(FUNCTIONXPATH, "FUNCTIONXPATH"), root_1);

			        	    adaptor.AddChild(root_1, stream_Name.NextNode());
			        	    adaptor.AddChild(root_1, stream_v1.NextTree());

			        	    adaptor.AddChild(root_0, root_1);
			        	    }

			        	}

			        	retval.Tree = root_0;
			        }
			        break;
			    case 2:
			        // PrirenorXPathEval.g:136:5: DISTINCT_FUNCTION LPAR functionXPathArg RPAR
			        {
			        	DISTINCT_FUNCTION12=(IToken)Match(input,DISTINCT_FUNCTION,Follow._DISTINCT_FUNCTION_in_functionXpathExpr543); 
			        	stream_DISTINCT_FUNCTION.Add(DISTINCT_FUNCTION12);

			        	LPAR13=(IToken)Match(input,LPAR,Follow._LPAR_in_functionXpathExpr545); 
			        	stream_LPAR.Add(LPAR13);

			        	PushFollow(Follow._functionXPathArg_in_functionXpathExpr549);
			        	functionXPathArg14 = functionXPathArg();
			        	PopFollow();

			        	stream_functionXPathArg.Add(functionXPathArg14.Tree);
			        	RPAR15=(IToken)Match(input,RPAR,Follow._RPAR_in_functionXpathExpr551); 
			        	stream_RPAR.Add(RPAR15);



			        	// AST REWRITE
			        	// elements:          DISTINCT_FUNCTION, functionXPathArg
			        	// token labels:      
			        	// rule labels:       retval
			        	// token list labels: 
			        	// rule list labels:  
			        	// wildcard labels: 
			        	retval.Tree = root_0;
			        	RewriteRuleSubtreeStream stream_v1 = new RewriteRuleSubtreeStream(adaptor, "rule v1", functionXPathArg14!=null ? functionXPathArg14.Tree : null);
			        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

			        	root_0 = (object)adaptor.Nil();
			        	// 137:5: -> ^( FUNCTIONXPATH DISTINCT_FUNCTION functionXPathArg )
			        	{
			        	    // PrirenorXPathEval.g:137:8: ^( FUNCTIONXPATH DISTINCT_FUNCTION functionXPathArg )
			        	    {
			        	    object root_1 = (object)adaptor.Nil();
			        	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(FUNCTIONXPATH, "FUNCTIONXPATH"), root_1);

			        	    adaptor.AddChild(root_1, stream_DISTINCT_FUNCTION.NextNode());
			        	    adaptor.AddChild(root_1, stream_v1.NextTree());

			        	    adaptor.AddChild(root_0, root_1);
			        	    }

			        	}

			        	retval.Tree = root_0;
			        }
			        break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "functionXpathExpr"

	public class functionXPathArg_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_functionXPathArg() {}
	protected virtual void Leave_functionXPathArg() {}

	// $ANTLR start "functionXPathArg"
	// PrirenorXPathEval.g:141:1: functionXPathArg : ( complexXpathExpr | functionXpathExpr );
	[GrammarRule("functionXPathArg")]
	private PrirenorXPathEvalParser.functionXPathArg_return functionXPathArg()
	{
		PrirenorXPathEvalParser.functionXPathArg_return retval = new PrirenorXPathEvalParser.functionXPathArg_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		PrirenorXPathEvalParser.complexXpathExpr_return complexXpathExpr16 = default(PrirenorXPathEvalParser.complexXpathExpr_return);

		PrirenorXPathEvalParser.functionXpathExpr_return functionXpathExpr17 = default(PrirenorXPathEvalParser.functionXpathExpr_return);



		try 
		{
			// PrirenorXPathEval.g:142:5: ( complexXpathExpr | functionXpathExpr )
			int alt3 = 2;
			try 
			{
			    int LA3_0 = input.LA(1);

			    if ( (LA3_0 == Name) )
			    {
			        int LA3_1 = input.LA(2);

			        if ( (LA3_1 == RPAR || LA3_1 == LBRAC || LA3_1 == DOT) )
			        {
			            alt3 = 1;
			        }
			        else if ( (LA3_1 == LPAR) )
			        {
			            alt3 = 2;
			        }
			        else 
			        {
			            NoViableAltException nvae_d3s1 =
			                new NoViableAltException("", 3, 1, input);

			            throw nvae_d3s1;
			        }
			    }
			    else if ( (LA3_0 == DISTINCT_FUNCTION) )
			    {
			        alt3 = 2;
			    }
			    else 
			    {
			        NoViableAltException nvae_d3s0 =
			            new NoViableAltException("", 3, 0, input);

			        throw nvae_d3s0;
			    }
			}
			catch ( NoViableAltException )
			{
			    throw;
			}
			switch (alt3) 
			{
			    case 1:
			        // PrirenorXPathEval.g:142:8: complexXpathExpr
			        {
			        	root_0 = (object)adaptor.Nil();

			        	PushFollow(Follow._complexXpathExpr_in_functionXPathArg575);
			        	complexXpathExpr16 = complexXpathExpr();
			        	PopFollow();

			        	adaptor.AddChild(root_0, complexXpathExpr16.Tree);

			        }
			        break;
			    case 2:
			        // PrirenorXPathEval.g:143:8: functionXpathExpr
			        {
			        	root_0 = (object)adaptor.Nil();

			        	PushFollow(Follow._functionXpathExpr_in_functionXPathArg580);
			        	functionXpathExpr17 = functionXpathExpr();
			        	PopFollow();

			        	adaptor.AddChild(root_0, functionXpathExpr17.Tree);

			        }
			        break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "functionXPathArg"

	public class complexXpathExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_complexXpathExpr() {}
	protected virtual void Leave_complexXpathExpr() {}

	// $ANTLR start "complexXpathExpr"
	// PrirenorXPathEval.g:146:1: complexXpathExpr : complexXPathItem ( DOT complexXPathItem )* -> ^( COMPLEXXPATH ( complexXPathItem )+ ) ;
	[GrammarRule("complexXpathExpr")]
	private PrirenorXPathEvalParser.complexXpathExpr_return complexXpathExpr()
	{
		PrirenorXPathEvalParser.complexXpathExpr_return retval = new PrirenorXPathEvalParser.complexXpathExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken DOT19 = null;
		PrirenorXPathEvalParser.complexXPathItem_return complexXPathItem18 = default(PrirenorXPathEvalParser.complexXPathItem_return);

		PrirenorXPathEvalParser.complexXPathItem_return complexXPathItem20 = default(PrirenorXPathEvalParser.complexXPathItem_return);


		object DOT19_tree=null;
		RewriteRuleTokenStream stream_DOT = new RewriteRuleTokenStream(adaptor,"token DOT");
		RewriteRuleSubtreeStream stream_complexXPathItem = new RewriteRuleSubtreeStream(adaptor,"rule complexXPathItem");
		try 
		{
			// PrirenorXPathEval.g:147:5: ( complexXPathItem ( DOT complexXPathItem )* -> ^( COMPLEXXPATH ( complexXPathItem )+ ) )
			// PrirenorXPathEval.g:147:7: complexXPathItem ( DOT complexXPathItem )*
			{
				PushFollow(Follow._complexXPathItem_in_complexXpathExpr604);
				complexXPathItem18 = complexXPathItem();
				PopFollow();

				stream_complexXPathItem.Add(complexXPathItem18.Tree);
				// PrirenorXPathEval.g:147:24: ( DOT complexXPathItem )*
				do 
				{
				    int alt4 = 2;
				    try 
				    {
				    	int LA4_0 = input.LA(1);

				    	if ( (LA4_0 == DOT) )
				    	{
				    	    alt4 = 1;
				    	}


				    }
				    catch ( NoViableAltException )
				    {
				        throw;
				    }

				    switch (alt4) 
					{
					case 1 :
					    // PrirenorXPathEval.g:147:25: DOT complexXPathItem
					    {
					    	DOT19=(IToken)Match(input,DOT,Follow._DOT_in_complexXpathExpr611); 
					    	stream_DOT.Add(DOT19);

					    	PushFollow(Follow._complexXPathItem_in_complexXpathExpr613);
					    	complexXPathItem20 = complexXPathItem();
					    	PopFollow();

					    	stream_complexXPathItem.Add(complexXPathItem20.Tree);

					    }
					    break;

					default:
					    goto loop4;
				    }
				} while (true);

				loop4:
					;	// Stops C# compiler whinging that label 'loop4' has no statements



				// AST REWRITE
				// elements:          complexXPathItem
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 148:6: -> ^( COMPLEXXPATH ( complexXPathItem )+ )
				{
				    // PrirenorXPathEval.g:148:9: ^( COMPLEXXPATH ( complexXPathItem )+ )
				    {
				    object root_1 = (object)adaptor.Nil();
				    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(COMPLEXXPATH, "COMPLEXXPATH"), root_1);

				    if ( !(stream_complexXPathItem.HasNext) ) {
				        throw new RewriteEarlyExitException();
				    }
				    while ( stream_complexXPathItem.HasNext )
				    {
				        adaptor.AddChild(root_1, stream_complexXPathItem.NextTree());

				    }
				    stream_complexXPathItem.Reset();

				    adaptor.AddChild(root_0, root_1);
				    }

				}

				retval.Tree = root_0;
			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "complexXpathExpr"

	public class complexXPathItem_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_complexXPathItem() {}
	protected virtual void Leave_complexXPathItem() {}

	// $ANTLR start "complexXPathItem"
	// PrirenorXPathEval.g:151:1: complexXPathItem : xpathItem ( LBRAC filterExpr RBRAC )? ;
	[GrammarRule("complexXPathItem")]
	private PrirenorXPathEvalParser.complexXPathItem_return complexXPathItem()
	{
		PrirenorXPathEvalParser.complexXPathItem_return retval = new PrirenorXPathEvalParser.complexXPathItem_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken LBRAC22 = null;
		IToken RBRAC24 = null;
		PrirenorXPathEvalParser.xpathItem_return xpathItem21 = default(PrirenorXPathEvalParser.xpathItem_return);

		PrirenorXPathEvalParser.filterExpr_return filterExpr23 = default(PrirenorXPathEvalParser.filterExpr_return);


		object LBRAC22_tree=null;
		object RBRAC24_tree=null;

		try 
		{
			// PrirenorXPathEval.g:152:5: ( xpathItem ( LBRAC filterExpr RBRAC )? )
			// PrirenorXPathEval.g:153:7: xpathItem ( LBRAC filterExpr RBRAC )?
			{
				root_0 = (object)adaptor.Nil();

				PushFollow(Follow._xpathItem_in_complexXPathItem644);
				xpathItem21 = xpathItem();
				PopFollow();

				root_0 = (object)adaptor.BecomeRoot(xpathItem21.Tree, root_0);
				// PrirenorXPathEval.g:154:7: ( LBRAC filterExpr RBRAC )?
				int alt5 = 2;
				try 
				{
				    int LA5_0 = input.LA(1);

				    if ( (LA5_0 == LBRAC) )
				    {
				        alt5 = 1;
				    }
				}
				catch ( NoViableAltException )
				{
				    throw;
				}
				switch (alt5) 
				{
				    case 1:
				        // PrirenorXPathEval.g:154:8: LBRAC filterExpr RBRAC
				        {
				        	LBRAC22=(IToken)Match(input,LBRAC,Follow._LBRAC_in_complexXPathItem655); 
				        	PushFollow(Follow._filterExpr_in_complexXPathItem658);
				        	filterExpr23 = filterExpr();
				        	PopFollow();

				        	adaptor.AddChild(root_0, filterExpr23.Tree);
				        	RBRAC24=(IToken)Match(input,RBRAC,Follow._RBRAC_in_complexXPathItem660); 

				        }
				        break;

				}

			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "complexXPathItem"

	public class filterExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_filterExpr() {}
	protected virtual void Leave_filterExpr() {}

	// $ANTLR start "filterExpr"
	// PrirenorXPathEval.g:160:1: filterExpr : ( logicalExpr -> ^( FILTERXPATH logicalExpr ) | ruleExpr -> ^( FILTERXPATH ruleExpr ) | emptyFilter -> ^( FILTERXPATH emptyFilter ) );
	[GrammarRule("filterExpr")]
	public PrirenorXPathEvalParser.filterExpr_return filterExpr()
	{
		PrirenorXPathEvalParser.filterExpr_return retval = new PrirenorXPathEvalParser.filterExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		PrirenorXPathEvalParser.logicalExpr_return logicalExpr25 = default(PrirenorXPathEvalParser.logicalExpr_return);

		PrirenorXPathEvalParser.ruleExpr_return ruleExpr26 = default(PrirenorXPathEvalParser.ruleExpr_return);

		PrirenorXPathEvalParser.emptyFilter_return emptyFilter27 = default(PrirenorXPathEvalParser.emptyFilter_return);


		RewriteRuleSubtreeStream stream_emptyFilter = new RewriteRuleSubtreeStream(adaptor,"rule emptyFilter");
		RewriteRuleSubtreeStream stream_logicalExpr = new RewriteRuleSubtreeStream(adaptor,"rule logicalExpr");
		RewriteRuleSubtreeStream stream_ruleExpr = new RewriteRuleSubtreeStream(adaptor,"rule ruleExpr");
		try 
		{
			// PrirenorXPathEval.g:161:5: ( logicalExpr -> ^( FILTERXPATH logicalExpr ) | ruleExpr -> ^( FILTERXPATH ruleExpr ) | emptyFilter -> ^( FILTERXPATH emptyFilter ) )
			int alt6 = 3;
			try 
			{
			    switch ( input.LA(1) ) 
			    {
			    case LPAR:
			    	{
			        alt6 = 1;
			        }
			        break;
			    case AT:
			    case Name:
			    case String:
			    case Number:
			    case Boolean:
			    case Null:
			    	{
			        alt6 = 1;
			        }
			        break;
			    case LESS:
			    	{
			        int LA6_2 = input.LA(2);

			        if ( (LA6_2 == RuleId) )
			        {
			            alt6 = 2;
			        }
			        else if ( (LA6_2 == Name) )
			        {
			            alt6 = 1;
			        }
			        else 
			        {
			            NoViableAltException nvae_d6s2 =
			                new NoViableAltException("", 6, 2, input);

			            throw nvae_d6s2;
			        }
			        }
			        break;
			    case EOF:
			    case RBRAC:
			    case Whitespace:
			    	{
			        alt6 = 3;
			        }
			        break;
			    default:
			        {
			            NoViableAltException nvae_d6s0 =
			                new NoViableAltException("", 6, 0, input);

			            throw nvae_d6s0;
			        }
			    }

			}
			catch ( NoViableAltException )
			{
			    throw;
			}
			switch (alt6) 
			{
			    case 1:
			        // PrirenorXPathEval.g:161:7: logicalExpr
			        {
			        	PushFollow(Follow._logicalExpr_in_filterExpr694);
			        	logicalExpr25 = logicalExpr();
			        	PopFollow();

			        	stream_logicalExpr.Add(logicalExpr25.Tree);


			        	// AST REWRITE
			        	// elements:          logicalExpr
			        	// token labels:      
			        	// rule labels:       retval
			        	// token list labels: 
			        	// rule list labels:  
			        	// wildcard labels: 
			        	retval.Tree = root_0;
			        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

			        	root_0 = (object)adaptor.Nil();
			        	// 161:19: -> ^( FILTERXPATH logicalExpr )
			        	{
			        	    // PrirenorXPathEval.g:161:22: ^( FILTERXPATH logicalExpr )
			        	    {
			        	    object root_1 = (object)adaptor.Nil();
			        	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(FILTERXPATH, "FILTERXPATH"), root_1);

			        	    adaptor.AddChild(root_1, stream_logicalExpr.NextTree());

			        	    adaptor.AddChild(root_0, root_1);
			        	    }

			        	}

			        	retval.Tree = root_0;
			        }
			        break;
			    case 2:
			        // PrirenorXPathEval.g:162:7: ruleExpr
			        {
			        	PushFollow(Follow._ruleExpr_in_filterExpr708);
			        	ruleExpr26 = ruleExpr();
			        	PopFollow();

			        	stream_ruleExpr.Add(ruleExpr26.Tree);


			        	// AST REWRITE
			        	// elements:          ruleExpr
			        	// token labels:      
			        	// rule labels:       retval
			        	// token list labels: 
			        	// rule list labels:  
			        	// wildcard labels: 
			        	retval.Tree = root_0;
			        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

			        	root_0 = (object)adaptor.Nil();
			        	// 162:16: -> ^( FILTERXPATH ruleExpr )
			        	{
			        	    // PrirenorXPathEval.g:162:19: ^( FILTERXPATH ruleExpr )
			        	    {
			        	    object root_1 = (object)adaptor.Nil();
			        	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(FILTERXPATH, "FILTERXPATH"), root_1);

			        	    adaptor.AddChild(root_1, stream_ruleExpr.NextTree());

			        	    adaptor.AddChild(root_0, root_1);
			        	    }

			        	}

			        	retval.Tree = root_0;
			        }
			        break;
			    case 3:
			        // PrirenorXPathEval.g:163:7: emptyFilter
			        {
			        	PushFollow(Follow._emptyFilter_in_filterExpr723);
			        	emptyFilter27 = emptyFilter();
			        	PopFollow();

			        	stream_emptyFilter.Add(emptyFilter27.Tree);


			        	// AST REWRITE
			        	// elements:          emptyFilter
			        	// token labels:      
			        	// rule labels:       retval
			        	// token list labels: 
			        	// rule list labels:  
			        	// wildcard labels: 
			        	retval.Tree = root_0;
			        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

			        	root_0 = (object)adaptor.Nil();
			        	// 163:19: -> ^( FILTERXPATH emptyFilter )
			        	{
			        	    // PrirenorXPathEval.g:163:22: ^( FILTERXPATH emptyFilter )
			        	    {
			        	    object root_1 = (object)adaptor.Nil();
			        	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(FILTERXPATH, "FILTERXPATH"), root_1);

			        	    adaptor.AddChild(root_1, stream_emptyFilter.NextTree());

			        	    adaptor.AddChild(root_0, root_1);
			        	    }

			        	}

			        	retval.Tree = root_0;
			        }
			        break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "filterExpr"

	public class emptyFilter_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_emptyFilter() {}
	protected virtual void Leave_emptyFilter() {}

	// $ANTLR start "emptyFilter"
	// PrirenorXPathEval.g:169:1: emptyFilter : ( Whitespace )* -> ^( EMPTYFILTER ) ;
	[GrammarRule("emptyFilter")]
	private PrirenorXPathEvalParser.emptyFilter_return emptyFilter()
	{
		PrirenorXPathEvalParser.emptyFilter_return retval = new PrirenorXPathEvalParser.emptyFilter_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken Whitespace28 = null;

		object Whitespace28_tree=null;
		RewriteRuleTokenStream stream_Whitespace = new RewriteRuleTokenStream(adaptor,"token Whitespace");
		try 
		{
			// PrirenorXPathEval.g:170:5: ( ( Whitespace )* -> ^( EMPTYFILTER ) )
			// PrirenorXPathEval.g:170:7: ( Whitespace )*
			{
				// PrirenorXPathEval.g:170:7: ( Whitespace )*
				do 
				{
				    int alt7 = 2;
				    try 
				    {
				    	int LA7_0 = input.LA(1);

				    	if ( (LA7_0 == Whitespace) )
				    	{
				    	    alt7 = 1;
				    	}


				    }
				    catch ( NoViableAltException )
				    {
				        throw;
				    }

				    switch (alt7) 
					{
					case 1 :
					    // PrirenorXPathEval.g:0:0: Whitespace
					    {
					    	Whitespace28=(IToken)Match(input,Whitespace,Follow._Whitespace_in_emptyFilter757); 
					    	stream_Whitespace.Add(Whitespace28);


					    }
					    break;

					default:
					    goto loop7;
				    }
				} while (true);

				loop7:
					;	// Stops C# compiler whinging that label 'loop7' has no statements



				// AST REWRITE
				// elements:          
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 171:6: -> ^( EMPTYFILTER )
				{
				    // PrirenorXPathEval.g:171:9: ^( EMPTYFILTER )
				    {
				    object root_1 = (object)adaptor.Nil();
				    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(EMPTYFILTER, "EMPTYFILTER"), root_1);

				    adaptor.AddChild(root_0, root_1);
				    }

				}

				retval.Tree = root_0;
			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "emptyFilter"

	public class xpathExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_xpathExpr() {}
	protected virtual void Leave_xpathExpr() {}

	// $ANTLR start "xpathExpr"
	// PrirenorXPathEval.g:174:1: xpathExpr : ( relativeXPathExpr | absoluteXPathExpr );
	[GrammarRule("xpathExpr")]
	private PrirenorXPathEvalParser.xpathExpr_return xpathExpr()
	{
		PrirenorXPathEvalParser.xpathExpr_return retval = new PrirenorXPathEvalParser.xpathExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		PrirenorXPathEvalParser.relativeXPathExpr_return relativeXPathExpr29 = default(PrirenorXPathEvalParser.relativeXPathExpr_return);

		PrirenorXPathEvalParser.absoluteXPathExpr_return absoluteXPathExpr30 = default(PrirenorXPathEvalParser.absoluteXPathExpr_return);



		try 
		{
			// PrirenorXPathEval.g:175:5: ( relativeXPathExpr | absoluteXPathExpr )
			int alt8 = 2;
			try 
			{
			    int LA8_0 = input.LA(1);

			    if ( (LA8_0 == Name) )
			    {
			        alt8 = 1;
			    }
			    else if ( (LA8_0 == LESS) )
			    {
			        alt8 = 2;
			    }
			    else 
			    {
			        NoViableAltException nvae_d8s0 =
			            new NoViableAltException("", 8, 0, input);

			        throw nvae_d8s0;
			    }
			}
			catch ( NoViableAltException )
			{
			    throw;
			}
			switch (alt8) 
			{
			    case 1:
			        // PrirenorXPathEval.g:175:7: relativeXPathExpr
			        {
			        	root_0 = (object)adaptor.Nil();

			        	PushFollow(Follow._relativeXPathExpr_in_xpathExpr783);
			        	relativeXPathExpr29 = relativeXPathExpr();
			        	PopFollow();

			        	adaptor.AddChild(root_0, relativeXPathExpr29.Tree);

			        }
			        break;
			    case 2:
			        // PrirenorXPathEval.g:176:7: absoluteXPathExpr
			        {
			        	root_0 = (object)adaptor.Nil();

			        	PushFollow(Follow._absoluteXPathExpr_in_xpathExpr790);
			        	absoluteXPathExpr30 = absoluteXPathExpr();
			        	PopFollow();

			        	adaptor.AddChild(root_0, absoluteXPathExpr30.Tree);

			        }
			        break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "xpathExpr"

	public class absoluteXPathExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_absoluteXPathExpr() {}
	protected virtual void Leave_absoluteXPathExpr() {}

	// $ANTLR start "absoluteXPathExpr"
	// PrirenorXPathEval.g:179:1: absoluteXPathExpr : LESS xpathItem ( DOT xpathItem )* GREATER -> ^( ABSOLUTEXPATH ( xpathItem )+ ) ;
	[GrammarRule("absoluteXPathExpr")]
	private PrirenorXPathEvalParser.absoluteXPathExpr_return absoluteXPathExpr()
	{
		PrirenorXPathEvalParser.absoluteXPathExpr_return retval = new PrirenorXPathEvalParser.absoluteXPathExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken LESS31 = null;
		IToken DOT33 = null;
		IToken GREATER35 = null;
		PrirenorXPathEvalParser.xpathItem_return xpathItem32 = default(PrirenorXPathEvalParser.xpathItem_return);

		PrirenorXPathEvalParser.xpathItem_return xpathItem34 = default(PrirenorXPathEvalParser.xpathItem_return);


		object LESS31_tree=null;
		object DOT33_tree=null;
		object GREATER35_tree=null;
		RewriteRuleTokenStream stream_GREATER = new RewriteRuleTokenStream(adaptor,"token GREATER");
		RewriteRuleTokenStream stream_DOT = new RewriteRuleTokenStream(adaptor,"token DOT");
		RewriteRuleTokenStream stream_LESS = new RewriteRuleTokenStream(adaptor,"token LESS");
		RewriteRuleSubtreeStream stream_xpathItem = new RewriteRuleSubtreeStream(adaptor,"rule xpathItem");
		try 
		{
			// PrirenorXPathEval.g:180:5: ( LESS xpathItem ( DOT xpathItem )* GREATER -> ^( ABSOLUTEXPATH ( xpathItem )+ ) )
			// PrirenorXPathEval.g:181:5: LESS xpathItem ( DOT xpathItem )* GREATER
			{
				LESS31=(IToken)Match(input,LESS,Follow._LESS_in_absoluteXPathExpr813); 
				stream_LESS.Add(LESS31);

				PushFollow(Follow._xpathItem_in_absoluteXPathExpr815);
				xpathItem32 = xpathItem();
				PopFollow();

				stream_xpathItem.Add(xpathItem32.Tree);
				// PrirenorXPathEval.g:181:20: ( DOT xpathItem )*
				do 
				{
				    int alt9 = 2;
				    try 
				    {
				    	int LA9_0 = input.LA(1);

				    	if ( (LA9_0 == DOT) )
				    	{
				    	    alt9 = 1;
				    	}


				    }
				    catch ( NoViableAltException )
				    {
				        throw;
				    }

				    switch (alt9) 
					{
					case 1 :
					    // PrirenorXPathEval.g:181:21: DOT xpathItem
					    {
					    	DOT33=(IToken)Match(input,DOT,Follow._DOT_in_absoluteXPathExpr824); 
					    	stream_DOT.Add(DOT33);

					    	PushFollow(Follow._xpathItem_in_absoluteXPathExpr826);
					    	xpathItem34 = xpathItem();
					    	PopFollow();

					    	stream_xpathItem.Add(xpathItem34.Tree);

					    }
					    break;

					default:
					    goto loop9;
				    }
				} while (true);

				loop9:
					;	// Stops C# compiler whinging that label 'loop9' has no statements

				GREATER35=(IToken)Match(input,GREATER,Follow._GREATER_in_absoluteXPathExpr837); 
				stream_GREATER.Add(GREATER35);



				// AST REWRITE
				// elements:          xpathItem
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 182:4: -> ^( ABSOLUTEXPATH ( xpathItem )+ )
				{
				    // PrirenorXPathEval.g:182:7: ^( ABSOLUTEXPATH ( xpathItem )+ )
				    {
				    object root_1 = (object)adaptor.Nil();
				    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(ABSOLUTEXPATH, "ABSOLUTEXPATH"), root_1);

				    if ( !(stream_xpathItem.HasNext) ) {
				        throw new RewriteEarlyExitException();
				    }
				    while ( stream_xpathItem.HasNext )
				    {
				        adaptor.AddChild(root_1, stream_xpathItem.NextTree());

				    }
				    stream_xpathItem.Reset();

				    adaptor.AddChild(root_0, root_1);
				    }

				}

				retval.Tree = root_0;
			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "absoluteXPathExpr"

	public class relativeXPathExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_relativeXPathExpr() {}
	protected virtual void Leave_relativeXPathExpr() {}

	// $ANTLR start "relativeXPathExpr"
	// PrirenorXPathEval.g:185:1: relativeXPathExpr : xpathItem ( DOT xpathItem )* -> ^( RELATIVEXPATH ( xpathItem )+ ) ;
	[GrammarRule("relativeXPathExpr")]
	private PrirenorXPathEvalParser.relativeXPathExpr_return relativeXPathExpr()
	{
		PrirenorXPathEvalParser.relativeXPathExpr_return retval = new PrirenorXPathEvalParser.relativeXPathExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken DOT37 = null;
		PrirenorXPathEvalParser.xpathItem_return xpathItem36 = default(PrirenorXPathEvalParser.xpathItem_return);

		PrirenorXPathEvalParser.xpathItem_return xpathItem38 = default(PrirenorXPathEvalParser.xpathItem_return);


		object DOT37_tree=null;
		RewriteRuleTokenStream stream_DOT = new RewriteRuleTokenStream(adaptor,"token DOT");
		RewriteRuleSubtreeStream stream_xpathItem = new RewriteRuleSubtreeStream(adaptor,"rule xpathItem");
		try 
		{
			// PrirenorXPathEval.g:186:3: ( xpathItem ( DOT xpathItem )* -> ^( RELATIVEXPATH ( xpathItem )+ ) )
			// PrirenorXPathEval.g:187:5: xpathItem ( DOT xpathItem )*
			{
				PushFollow(Follow._xpathItem_in_relativeXPathExpr873);
				xpathItem36 = xpathItem();
				PopFollow();

				stream_xpathItem.Add(xpathItem36.Tree);
				// PrirenorXPathEval.g:187:15: ( DOT xpathItem )*
				do 
				{
				    int alt10 = 2;
				    try 
				    {
				    	int LA10_0 = input.LA(1);

				    	if ( (LA10_0 == DOT) )
				    	{
				    	    alt10 = 1;
				    	}


				    }
				    catch ( NoViableAltException )
				    {
				        throw;
				    }

				    switch (alt10) 
					{
					case 1 :
					    // PrirenorXPathEval.g:187:16: DOT xpathItem
					    {
					    	DOT37=(IToken)Match(input,DOT,Follow._DOT_in_relativeXPathExpr883); 
					    	stream_DOT.Add(DOT37);

					    	PushFollow(Follow._xpathItem_in_relativeXPathExpr885);
					    	xpathItem38 = xpathItem();
					    	PopFollow();

					    	stream_xpathItem.Add(xpathItem38.Tree);

					    }
					    break;

					default:
					    goto loop10;
				    }
				} while (true);

				loop10:
					;	// Stops C# compiler whinging that label 'loop10' has no statements



				// AST REWRITE
				// elements:          xpathItem
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 188:5: -> ^( RELATIVEXPATH ( xpathItem )+ )
				{
				    // PrirenorXPathEval.g:188:8: ^( RELATIVEXPATH ( xpathItem )+ )
				    {
				    object root_1 = (object)adaptor.Nil();
				    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(RELATIVEXPATH, "RELATIVEXPATH"), root_1);

				    if ( !(stream_xpathItem.HasNext) ) {
				        throw new RewriteEarlyExitException();
				    }
				    while ( stream_xpathItem.HasNext )
				    {
				        adaptor.AddChild(root_1, stream_xpathItem.NextTree());

				    }
				    stream_xpathItem.Reset();

				    adaptor.AddChild(root_0, root_1);
				    }

				}

				retval.Tree = root_0;
			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "relativeXPathExpr"

	public class xpathItem_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_xpathItem() {}
	protected virtual void Leave_xpathItem() {}

	// $ANTLR start "xpathItem"
	// PrirenorXPathEval.g:191:1: xpathItem : Name -> ^( XPATHITEM Name ) ;
	[GrammarRule("xpathItem")]
	private PrirenorXPathEvalParser.xpathItem_return xpathItem()
	{
		PrirenorXPathEvalParser.xpathItem_return retval = new PrirenorXPathEvalParser.xpathItem_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken Name39 = null;

		object Name39_tree=null;
		RewriteRuleTokenStream stream_Name = new RewriteRuleTokenStream(adaptor,"token Name");
		try 
		{
			// PrirenorXPathEval.g:192:3: ( Name -> ^( XPATHITEM Name ) )
			// PrirenorXPathEval.g:193:5: Name
			{
				Name39=(IToken)Match(input,Name,Follow._Name_in_xpathItem928); 
				stream_Name.Add(Name39);



				// AST REWRITE
				// elements:          Name
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 194:4: -> ^( XPATHITEM Name )
				{
				    // PrirenorXPathEval.g:194:7: ^( XPATHITEM Name )
				    {
				    object root_1 = (object)adaptor.Nil();
				    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(XPATHITEM, "XPATHITEM"), root_1);

				    adaptor.AddChild(root_1, stream_Name.NextNode());

				    adaptor.AddChild(root_0, root_1);
				    }

				}

				retval.Tree = root_0;
			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "xpathItem"

	public class ruleExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_ruleExpr() {}
	protected virtual void Leave_ruleExpr() {}

	// $ANTLR start "ruleExpr"
	// PrirenorXPathEval.g:198:1: ruleExpr : LESS RuleId Name ( '=' )? GREATER -> ^( RULEEXPR Name ) ;
	[GrammarRule("ruleExpr")]
	private PrirenorXPathEvalParser.ruleExpr_return ruleExpr()
	{
		PrirenorXPathEvalParser.ruleExpr_return retval = new PrirenorXPathEvalParser.ruleExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken LESS40 = null;
		IToken RuleId41 = null;
		IToken Name42 = null;
		IToken char_literal43 = null;
		IToken GREATER44 = null;

		object LESS40_tree=null;
		object RuleId41_tree=null;
		object Name42_tree=null;
		object char_literal43_tree=null;
		object GREATER44_tree=null;
		RewriteRuleTokenStream stream_Name = new RewriteRuleTokenStream(adaptor,"token Name");
		RewriteRuleTokenStream stream_GREATER = new RewriteRuleTokenStream(adaptor,"token GREATER");
		RewriteRuleTokenStream stream_RuleId = new RewriteRuleTokenStream(adaptor,"token RuleId");
		RewriteRuleTokenStream stream_61 = new RewriteRuleTokenStream(adaptor,"token 61");
		RewriteRuleTokenStream stream_LESS = new RewriteRuleTokenStream(adaptor,"token LESS");

		try 
		{
			// PrirenorXPathEval.g:199:5: ( LESS RuleId Name ( '=' )? GREATER -> ^( RULEEXPR Name ) )
			// PrirenorXPathEval.g:199:7: LESS RuleId Name ( '=' )? GREATER
			{
				LESS40=(IToken)Match(input,LESS,Follow._LESS_in_ruleExpr952); 
				stream_LESS.Add(LESS40);

				RuleId41=(IToken)Match(input,RuleId,Follow._RuleId_in_ruleExpr954); 
				stream_RuleId.Add(RuleId41);

				Name42=(IToken)Match(input,Name,Follow._Name_in_ruleExpr956); 
				stream_Name.Add(Name42);

				// PrirenorXPathEval.g:201:10: ( '=' )?
				int alt11 = 2;
				try 
				{
				    int LA11_0 = input.LA(1);

				    if ( (LA11_0 == 61) )
				    {
				        alt11 = 1;
				    }
				}
				catch ( NoViableAltException )
				{
				    throw;
				}
				switch (alt11) 
				{
				    case 1:
				        // PrirenorXPathEval.g:0:0: '='
				        {
				        	char_literal43=(IToken)Match(input,61,Follow._61_in_ruleExpr958); 
				        	stream_61.Add(char_literal43);


				        }
				        break;

				}

				GREATER44=(IToken)Match(input,GREATER,Follow._GREATER_in_ruleExpr960); 
				stream_GREATER.Add(GREATER44);



				// AST REWRITE
				// elements:          Name
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 202:4: -> ^( RULEEXPR Name )
				{
				    // PrirenorXPathEval.g:202:7: ^( RULEEXPR Name )
				    {
				    object root_1 = (object)adaptor.Nil();
				    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(RULEEXPR, "RULEEXPR"), root_1);

				    adaptor.AddChild(root_1, stream_Name.NextNode());

				    adaptor.AddChild(root_0, root_1);
				    }

				}

				retval.Tree = root_0;
			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "ruleExpr"

	public class logicalExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_logicalExpr() {}
	protected virtual void Leave_logicalExpr() {}

	// $ANTLR start "logicalExpr"
	// PrirenorXPathEval.g:208:1: logicalExpr : termExpr ( ( Or | And ) termExpr )* ;
	[GrammarRule("logicalExpr")]
	private PrirenorXPathEvalParser.logicalExpr_return logicalExpr()
	{
		PrirenorXPathEvalParser.logicalExpr_return retval = new PrirenorXPathEvalParser.logicalExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken set46 = null;
		PrirenorXPathEvalParser.termExpr_return termExpr45 = default(PrirenorXPathEvalParser.termExpr_return);

		PrirenorXPathEvalParser.termExpr_return termExpr47 = default(PrirenorXPathEvalParser.termExpr_return);


		object set46_tree=null;

		try 
		{
			// PrirenorXPathEval.g:209:5: ( termExpr ( ( Or | And ) termExpr )* )
			// PrirenorXPathEval.g:209:7: termExpr ( ( Or | And ) termExpr )*
			{
				root_0 = (object)adaptor.Nil();

				PushFollow(Follow._termExpr_in_logicalExpr983);
				termExpr45 = termExpr();
				PopFollow();

				adaptor.AddChild(root_0, termExpr45.Tree);
				// PrirenorXPathEval.g:210:7: ( ( Or | And ) termExpr )*
				do 
				{
				    int alt12 = 2;
				    try 
				    {
				    	int LA12_0 = input.LA(1);

				    	if ( ((LA12_0 >= Or && LA12_0 <= And)) )
				    	{
				    	    alt12 = 1;
				    	}


				    }
				    catch ( NoViableAltException )
				    {
				        throw;
				    }

				    switch (alt12) 
					{
					case 1 :
					    // PrirenorXPathEval.g:210:8: ( Or | And ) termExpr
					    {
					    	set46 = input.LT(1);
					    	set46 = input.LT(1);
					    	if ( (input.LA(1) >= Or && input.LA(1) <= And) )
					    	{
					    	    input.Consume();
					    	    root_0 = (object)adaptor.BecomeRoot(adaptor.Create(set46), root_0);
					    	    state.errorRecovery = false;
					    	}
					    	else 
					    	{
					    	    MismatchedSetException mse = new MismatchedSetException(null,input);
					    	    throw mse;
					    	}

					    	PushFollow(Follow._termExpr_in_logicalExpr1013);
					    	termExpr47 = termExpr();
					    	PopFollow();

					    	adaptor.AddChild(root_0, termExpr47.Tree);

					    }
					    break;

					default:
					    goto loop12;
				    }
				} while (true);

				loop12:
					;	// Stops C# compiler whinging that label 'loop12' has no statements


			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "logicalExpr"

	public class termExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_termExpr() {}
	protected virtual void Leave_termExpr() {}

	// $ANTLR start "termExpr"
	// PrirenorXPathEval.g:212:1: termExpr : ( booleanExpr | LPAR logicalExpr RPAR -> ^( PARENTHESES logicalExpr ) );
	[GrammarRule("termExpr")]
	private PrirenorXPathEvalParser.termExpr_return termExpr()
	{
		PrirenorXPathEvalParser.termExpr_return retval = new PrirenorXPathEvalParser.termExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken LPAR48 = null;
		IToken RPAR50 = null;
		PrirenorXPathEvalParser.booleanExpr_return booleanExpr49 = default(PrirenorXPathEvalParser.booleanExpr_return);

		PrirenorXPathEvalParser.logicalExpr_return logicalExpr51 = default(PrirenorXPathEvalParser.logicalExpr_return);


		object LPAR48_tree=null;
		object RPAR50_tree=null;
		RewriteRuleTokenStream stream_RPAR = new RewriteRuleTokenStream(adaptor,"token RPAR");
		RewriteRuleTokenStream stream_LPAR = new RewriteRuleTokenStream(adaptor,"token LPAR");
		RewriteRuleSubtreeStream stream_logicalExpr = new RewriteRuleSubtreeStream(adaptor,"rule logicalExpr");
		try 
		{
			// PrirenorXPathEval.g:213:5: ( booleanExpr | LPAR logicalExpr RPAR -> ^( PARENTHESES logicalExpr ) )
			int alt13 = 2;
			try 
			{
			    alt13 = dfa13.Predict(input);
			}
			catch (NoViableAltException nvae) 
			{
			    throw;
			}
			switch (alt13) 
			{
			    case 1:
			        // PrirenorXPathEval.g:213:7: booleanExpr
			        {
			        	root_0 = (object)adaptor.Nil();

			        	PushFollow(Follow._booleanExpr_in_termExpr1036);
			        	booleanExpr49 = booleanExpr();
			        	PopFollow();

			        	adaptor.AddChild(root_0, booleanExpr49.Tree);

			        }
			        break;
			    case 2:
			        // PrirenorXPathEval.g:215:7: LPAR logicalExpr RPAR
			        {
			        	LPAR48=(IToken)Match(input,LPAR,Follow._LPAR_in_termExpr1044); 
			        	stream_LPAR.Add(LPAR48);

			        	PushFollow(Follow._logicalExpr_in_termExpr1046);
			        	logicalExpr51 = logicalExpr();
			        	PopFollow();

			        	stream_logicalExpr.Add(logicalExpr51.Tree);
			        	RPAR50=(IToken)Match(input,RPAR,Follow._RPAR_in_termExpr1048); 
			        	stream_RPAR.Add(RPAR50);



			        	// AST REWRITE
			        	// elements:          logicalExpr
			        	// token labels:      
			        	// rule labels:       retval
			        	// token list labels: 
			        	// rule list labels:  
			        	// wildcard labels: 
			        	retval.Tree = root_0;
			        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

			        	root_0 = (object)adaptor.Nil();
			        	// 215:29: -> ^( PARENTHESES logicalExpr )
			        	{
			        	    // PrirenorXPathEval.g:215:32: ^( PARENTHESES logicalExpr )
			        	    {
			        	    object root_1 = (object)adaptor.Nil();
			        	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(PARENTHESES, "PARENTHESES"), root_1);

			        	    adaptor.AddChild(root_1, stream_logicalExpr.NextTree());

			        	    adaptor.AddChild(root_0, root_1);
			        	    }

			        	}

			        	retval.Tree = root_0;
			        }
			        break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "termExpr"

	public class booleanExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_booleanExpr() {}
	protected virtual void Leave_booleanExpr() {}

	// $ANTLR start "booleanExpr"
	// PrirenorXPathEval.g:221:1: booleanExpr : ( anyExpr ( ( '=' | '==' | '!=' | '<>' | '<' | '>' | '<=' | '>=' | LikeToken ) anyExpr | ( IsNull | IsNotNull ) ) | inExpr );
	[GrammarRule("booleanExpr")]
	private PrirenorXPathEvalParser.booleanExpr_return booleanExpr()
	{
		PrirenorXPathEvalParser.booleanExpr_return retval = new PrirenorXPathEvalParser.booleanExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken set53 = null;
		IToken set55 = null;
		PrirenorXPathEvalParser.anyExpr_return anyExpr52 = default(PrirenorXPathEvalParser.anyExpr_return);

		PrirenorXPathEvalParser.anyExpr_return anyExpr54 = default(PrirenorXPathEvalParser.anyExpr_return);

		PrirenorXPathEvalParser.inExpr_return inExpr56 = default(PrirenorXPathEvalParser.inExpr_return);


		object set53_tree=null;
		object set55_tree=null;

		try 
		{
			// PrirenorXPathEval.g:222:5: ( anyExpr ( ( '=' | '==' | '!=' | '<>' | '<' | '>' | '<=' | '>=' | LikeToken ) anyExpr | ( IsNull | IsNotNull ) ) | inExpr )
			int alt15 = 2;
			try 
			{
			    alt15 = dfa15.Predict(input);
			}
			catch (NoViableAltException nvae) 
			{
			    throw;
			}
			switch (alt15) 
			{
			    case 1:
			        // PrirenorXPathEval.g:222:7: anyExpr ( ( '=' | '==' | '!=' | '<>' | '<' | '>' | '<=' | '>=' | LikeToken ) anyExpr | ( IsNull | IsNotNull ) )
			        {
			        	root_0 = (object)adaptor.Nil();

			        	PushFollow(Follow._anyExpr_in_booleanExpr1074);
			        	anyExpr52 = anyExpr();
			        	PopFollow();

			        	adaptor.AddChild(root_0, anyExpr52.Tree);
			        	// PrirenorXPathEval.g:223:5: ( ( '=' | '==' | '!=' | '<>' | '<' | '>' | '<=' | '>=' | LikeToken ) anyExpr | ( IsNull | IsNotNull ) )
			        	int alt14 = 2;
			        	try 
			        	{
			        	    int LA14_0 = input.LA(1);

			        	    if ( ((LA14_0 >= LESS && LA14_0 <= NOTEQUALS2) || LA14_0 == LikeToken) )
			        	    {
			        	        alt14 = 1;
			        	    }
			        	    else if ( ((LA14_0 >= IsNull && LA14_0 <= IsNotNull)) )
			        	    {
			        	        alt14 = 2;
			        	    }
			        	    else 
			        	    {
			        	        NoViableAltException nvae_d14s0 =
			        	            new NoViableAltException("", 14, 0, input);

			        	        throw nvae_d14s0;
			        	    }
			        	}
			        	catch ( NoViableAltException )
			        	{
			        	    throw;
			        	}
			        	switch (alt14) 
			        	{
			        	    case 1:
			        	        // PrirenorXPathEval.g:224:7: ( '=' | '==' | '!=' | '<>' | '<' | '>' | '<=' | '>=' | LikeToken ) anyExpr
			        	        {
			        	        	set53 = input.LT(1);
			        	        	set53 = input.LT(1);
			        	        	if ( (input.LA(1) >= LESS && input.LA(1) <= NOTEQUALS2) || input.LA(1) == LikeToken )
			        	        	{
			        	        	    input.Consume();
			        	        	    root_0 = (object)adaptor.BecomeRoot(adaptor.Create(set53), root_0);
			        	        	    state.errorRecovery = false;
			        	        	}
			        	        	else 
			        	        	{
			        	        	    MismatchedSetException mse = new MismatchedSetException(null,input);
			        	        	    throw mse;
			        	        	}

			        	        	PushFollow(Follow._anyExpr_in_booleanExpr1143);
			        	        	anyExpr54 = anyExpr();
			        	        	PopFollow();

			        	        	adaptor.AddChild(root_0, anyExpr54.Tree);

			        	        }
			        	        break;
			        	    case 2:
			        	        // PrirenorXPathEval.g:231:7: ( IsNull | IsNotNull )
			        	        {
			        	        	set55 = input.LT(1);
			        	        	set55 = input.LT(1);
			        	        	if ( (input.LA(1) >= IsNull && input.LA(1) <= IsNotNull) )
			        	        	{
			        	        	    input.Consume();
			        	        	    root_0 = (object)adaptor.BecomeRoot(adaptor.Create(set55), root_0);
			        	        	    state.errorRecovery = false;
			        	        	}
			        	        	else 
			        	        	{
			        	        	    MismatchedSetException mse = new MismatchedSetException(null,input);
			        	        	    throw mse;
			        	        	}


			        	        }
			        	        break;

			        	}


			        }
			        break;
			    case 2:
			        // PrirenorXPathEval.g:236:7: inExpr
			        {
			        	// PrirenorXPathEval.g:236:7: inExpr
			        	{
			        		root_0 = (object)adaptor.Nil();

			        		PushFollow(Follow._inExpr_in_booleanExpr1170);
			        		inExpr56 = inExpr();
			        		PopFollow();

			        		adaptor.AddChild(root_0, inExpr56.Tree);

			        	}


			        }
			        break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "booleanExpr"

	public class inExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_inExpr() {}
	protected virtual void Leave_inExpr() {}

	// $ANTLR start "inExpr"
	// PrirenorXPathEval.g:240:1: inExpr : xpathExpr ( In | NotIn ) LPAR anyExpr ( COMMA anyExpr )* RPAR ;
	[GrammarRule("inExpr")]
	private PrirenorXPathEvalParser.inExpr_return inExpr()
	{
		PrirenorXPathEvalParser.inExpr_return retval = new PrirenorXPathEvalParser.inExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken set58 = null;
		IToken LPAR59 = null;
		IToken COMMA61 = null;
		IToken RPAR63 = null;
		PrirenorXPathEvalParser.xpathExpr_return xpathExpr57 = default(PrirenorXPathEvalParser.xpathExpr_return);

		PrirenorXPathEvalParser.anyExpr_return anyExpr60 = default(PrirenorXPathEvalParser.anyExpr_return);

		PrirenorXPathEvalParser.anyExpr_return anyExpr62 = default(PrirenorXPathEvalParser.anyExpr_return);


		object set58_tree=null;
		object LPAR59_tree=null;
		object COMMA61_tree=null;
		object RPAR63_tree=null;

		try 
		{
			// PrirenorXPathEval.g:241:5: ( xpathExpr ( In | NotIn ) LPAR anyExpr ( COMMA anyExpr )* RPAR )
			// PrirenorXPathEval.g:241:7: xpathExpr ( In | NotIn ) LPAR anyExpr ( COMMA anyExpr )* RPAR
			{
				root_0 = (object)adaptor.Nil();

				PushFollow(Follow._xpathExpr_in_inExpr1186);
				xpathExpr57 = xpathExpr();
				PopFollow();

				adaptor.AddChild(root_0, xpathExpr57.Tree);
				set58 = input.LT(1);
				set58 = input.LT(1);
				if ( (input.LA(1) >= In && input.LA(1) <= NotIn) )
				{
				    input.Consume();
				    root_0 = (object)adaptor.BecomeRoot(adaptor.Create(set58), root_0);
				    state.errorRecovery = false;
				}
				else 
				{
				    MismatchedSetException mse = new MismatchedSetException(null,input);
				    throw mse;
				}

				LPAR59=(IToken)Match(input,LPAR,Follow._LPAR_in_inExpr1202); 
				PushFollow(Follow._anyExpr_in_inExpr1209);
				anyExpr60 = anyExpr();
				PopFollow();

				adaptor.AddChild(root_0, anyExpr60.Tree);
				// PrirenorXPathEval.g:245:17: ( COMMA anyExpr )*
				do 
				{
				    int alt16 = 2;
				    try 
				    {
				    	int LA16_0 = input.LA(1);

				    	if ( (LA16_0 == COMMA) )
				    	{
				    	    alt16 = 1;
				    	}


				    }
				    catch ( NoViableAltException )
				    {
				        throw;
				    }

				    switch (alt16) 
					{
					case 1 :
					    // PrirenorXPathEval.g:245:18: COMMA anyExpr
					    {
					    	COMMA61=(IToken)Match(input,COMMA,Follow._COMMA_in_inExpr1220); 
					    	PushFollow(Follow._anyExpr_in_inExpr1223);
					    	anyExpr62 = anyExpr();
					    	PopFollow();

					    	adaptor.AddChild(root_0, anyExpr62.Tree);

					    }
					    break;

					default:
					    goto loop16;
				    }
				} while (true);

				loop16:
					;	// Stops C# compiler whinging that label 'loop16' has no statements

				RPAR63=(IToken)Match(input,RPAR,Follow._RPAR_in_inExpr1243); 

			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "inExpr"

	public class anyExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_anyExpr() {}
	protected virtual void Leave_anyExpr() {}

	// $ANTLR start "anyExpr"
	// PrirenorXPathEval.g:247:1: anyExpr : ( xpathExpr | simpleExpr | LPAR simpleExpr RPAR -> ^( PARENTHESES simpleExpr ) );
	[GrammarRule("anyExpr")]
	private PrirenorXPathEvalParser.anyExpr_return anyExpr()
	{
		PrirenorXPathEvalParser.anyExpr_return retval = new PrirenorXPathEvalParser.anyExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken LPAR66 = null;
		IToken RPAR68 = null;
		PrirenorXPathEvalParser.xpathExpr_return xpathExpr64 = default(PrirenorXPathEvalParser.xpathExpr_return);

		PrirenorXPathEvalParser.simpleExpr_return simpleExpr65 = default(PrirenorXPathEvalParser.simpleExpr_return);

		PrirenorXPathEvalParser.simpleExpr_return simpleExpr67 = default(PrirenorXPathEvalParser.simpleExpr_return);


		object LPAR66_tree=null;
		object RPAR68_tree=null;
		RewriteRuleTokenStream stream_RPAR = new RewriteRuleTokenStream(adaptor,"token RPAR");
		RewriteRuleTokenStream stream_LPAR = new RewriteRuleTokenStream(adaptor,"token LPAR");
		RewriteRuleSubtreeStream stream_simpleExpr = new RewriteRuleSubtreeStream(adaptor,"rule simpleExpr");
		try 
		{
			// PrirenorXPathEval.g:248:3: ( xpathExpr | simpleExpr | LPAR simpleExpr RPAR -> ^( PARENTHESES simpleExpr ) )
			int alt17 = 3;
			try 
			{
			    int LA17_0 = input.LA(1);

			    if ( (LA17_0 == Name) )
			    {
			        int LA17_1 = input.LA(2);

			        if ( (LA17_1 == LPAR) )
			        {
			            alt17 = 2;
			        }
			        else if ( (LA17_1 == EOF || LA17_1 == RPAR || LA17_1 == RBRAC || LA17_1 == DOT || LA17_1 == COMMA || (LA17_1 >= LESS && LA17_1 <= NOTEQUALS2) || (LA17_1 >= Or && LA17_1 <= IsNotNull)) )
			        {
			            alt17 = 1;
			        }
			        else 
			        {
			            NoViableAltException nvae_d17s1 =
			                new NoViableAltException("", 17, 1, input);

			            throw nvae_d17s1;
			        }
			    }
			    else if ( (LA17_0 == LESS) )
			    {
			        alt17 = 1;
			    }
			    else if ( (LA17_0 == AT || (LA17_0 >= String && LA17_0 <= Null)) )
			    {
			        alt17 = 2;
			    }
			    else if ( (LA17_0 == LPAR) )
			    {
			        alt17 = 3;
			    }
			    else 
			    {
			        NoViableAltException nvae_d17s0 =
			            new NoViableAltException("", 17, 0, input);

			        throw nvae_d17s0;
			    }
			}
			catch ( NoViableAltException )
			{
			    throw;
			}
			switch (alt17) 
			{
			    case 1:
			        // PrirenorXPathEval.g:248:5: xpathExpr
			        {
			        	root_0 = (object)adaptor.Nil();

			        	PushFollow(Follow._xpathExpr_in_anyExpr1259);
			        	xpathExpr64 = xpathExpr();
			        	PopFollow();

			        	adaptor.AddChild(root_0, xpathExpr64.Tree);

			        }
			        break;
			    case 2:
			        // PrirenorXPathEval.g:249:5: simpleExpr
			        {
			        	root_0 = (object)adaptor.Nil();

			        	PushFollow(Follow._simpleExpr_in_anyExpr1267);
			        	simpleExpr65 = simpleExpr();
			        	PopFollow();

			        	adaptor.AddChild(root_0, simpleExpr65.Tree);

			        }
			        break;
			    case 3:
			        // PrirenorXPathEval.g:251:5: LPAR simpleExpr RPAR
			        {
			        	LPAR66=(IToken)Match(input,LPAR,Follow._LPAR_in_anyExpr1272); 
			        	stream_LPAR.Add(LPAR66);

			        	PushFollow(Follow._simpleExpr_in_anyExpr1274);
			        	simpleExpr67 = simpleExpr();
			        	PopFollow();

			        	stream_simpleExpr.Add(simpleExpr67.Tree);
			        	RPAR68=(IToken)Match(input,RPAR,Follow._RPAR_in_anyExpr1276); 
			        	stream_RPAR.Add(RPAR68);



			        	// AST REWRITE
			        	// elements:          simpleExpr
			        	// token labels:      
			        	// rule labels:       retval
			        	// token list labels: 
			        	// rule list labels:  
			        	// wildcard labels: 
			        	retval.Tree = root_0;
			        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

			        	root_0 = (object)adaptor.Nil();
			        	// 251:26: -> ^( PARENTHESES simpleExpr )
			        	{
			        	    // PrirenorXPathEval.g:251:29: ^( PARENTHESES simpleExpr )
			        	    {
			        	    object root_1 = (object)adaptor.Nil();
			        	    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(PARENTHESES, "PARENTHESES"), root_1);

			        	    adaptor.AddChild(root_1, stream_simpleExpr.NextTree());

			        	    adaptor.AddChild(root_0, root_1);
			        	    }

			        	}

			        	retval.Tree = root_0;
			        }
			        break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "anyExpr"

	public class simpleExpr_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_simpleExpr() {}
	protected virtual void Leave_simpleExpr() {}

	// $ANTLR start "simpleExpr"
	// PrirenorXPathEval.g:256:1: simpleExpr : ( String | Number | Boolean | Null | parameter | function );
	[GrammarRule("simpleExpr")]
	private PrirenorXPathEvalParser.simpleExpr_return simpleExpr()
	{
		PrirenorXPathEvalParser.simpleExpr_return retval = new PrirenorXPathEvalParser.simpleExpr_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken String69 = null;
		IToken Number70 = null;
		IToken Boolean71 = null;
		IToken Null72 = null;
		PrirenorXPathEvalParser.parameter_return parameter73 = default(PrirenorXPathEvalParser.parameter_return);

		PrirenorXPathEvalParser.function_return function74 = default(PrirenorXPathEvalParser.function_return);


		object String69_tree=null;
		object Number70_tree=null;
		object Boolean71_tree=null;
		object Null72_tree=null;

		try 
		{
			// PrirenorXPathEval.g:257:3: ( String | Number | Boolean | Null | parameter | function )
			int alt18 = 6;
			try 
			{
			    switch ( input.LA(1) ) 
			    {
			    case String:
			    	{
			        alt18 = 1;
			        }
			        break;
			    case Number:
			    	{
			        alt18 = 2;
			        }
			        break;
			    case Boolean:
			    	{
			        alt18 = 3;
			        }
			        break;
			    case Null:
			    	{
			        alt18 = 4;
			        }
			        break;
			    case AT:
			    	{
			        alt18 = 5;
			        }
			        break;
			    case Name:
			    	{
			        alt18 = 6;
			        }
			        break;
			    default:
			        {
			            NoViableAltException nvae_d18s0 =
			                new NoViableAltException("", 18, 0, input);

			            throw nvae_d18s0;
			        }
			    }

			}
			catch ( NoViableAltException )
			{
			    throw;
			}
			switch (alt18) 
			{
			    case 1:
			        // PrirenorXPathEval.g:257:4: String
			        {
			        	root_0 = (object)adaptor.Nil();

			        	String69=(IToken)Match(input,String,Follow._String_in_simpleExpr1295); 
			        			String69_tree = (object)adaptor.Create(String69);
			        			adaptor.AddChild(root_0, String69_tree);
			        			

			        }
			        break;
			    case 2:
			        // PrirenorXPathEval.g:258:5: Number
			        {
			        	root_0 = (object)adaptor.Nil();

			        	Number70=(IToken)Match(input,Number,Follow._Number_in_simpleExpr1304); 
			        			Number70_tree = (object)adaptor.Create(Number70);
			        			adaptor.AddChild(root_0, Number70_tree);
			        			

			        }
			        break;
			    case 3:
			        // PrirenorXPathEval.g:259:5: Boolean
			        {
			        	root_0 = (object)adaptor.Nil();

			        	Boolean71=(IToken)Match(input,Boolean,Follow._Boolean_in_simpleExpr1314); 
			        			Boolean71_tree = (object)adaptor.Create(Boolean71);
			        			adaptor.AddChild(root_0, Boolean71_tree);
			        			

			        }
			        break;
			    case 4:
			        // PrirenorXPathEval.g:260:5: Null
			        {
			        	root_0 = (object)adaptor.Nil();

			        	Null72=(IToken)Match(input,Null,Follow._Null_in_simpleExpr1323); 
			        			Null72_tree = (object)adaptor.Create(Null72);
			        			adaptor.AddChild(root_0, Null72_tree);
			        			

			        }
			        break;
			    case 5:
			        // PrirenorXPathEval.g:261:5: parameter
			        {
			        	root_0 = (object)adaptor.Nil();

			        	PushFollow(Follow._parameter_in_simpleExpr1333);
			        	parameter73 = parameter();
			        	PopFollow();

			        	adaptor.AddChild(root_0, parameter73.Tree);

			        }
			        break;
			    case 6:
			        // PrirenorXPathEval.g:263:7: function
			        {
			        	root_0 = (object)adaptor.Nil();

			        	PushFollow(Follow._function_in_simpleExpr1338);
			        	function74 = function();
			        	PopFollow();

			        	adaptor.AddChild(root_0, function74.Tree);

			        }
			        break;

			}
			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "simpleExpr"

	public class parameter_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_parameter() {}
	protected virtual void Leave_parameter() {}

	// $ANTLR start "parameter"
	// PrirenorXPathEval.g:267:1: parameter : AT Name -> ^( PARAMETER AT Name ) ;
	[GrammarRule("parameter")]
	private PrirenorXPathEvalParser.parameter_return parameter()
	{
		PrirenorXPathEvalParser.parameter_return retval = new PrirenorXPathEvalParser.parameter_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken AT75 = null;
		IToken Name76 = null;

		object AT75_tree=null;
		object Name76_tree=null;
		RewriteRuleTokenStream stream_AT = new RewriteRuleTokenStream(adaptor,"token AT");
		RewriteRuleTokenStream stream_Name = new RewriteRuleTokenStream(adaptor,"token Name");
		try 
		{
			// PrirenorXPathEval.g:268:3: ( AT Name -> ^( PARAMETER AT Name ) )
			// PrirenorXPathEval.g:268:5: AT Name
			{
				AT75=(IToken)Match(input,AT,Follow._AT_in_parameter1349); 
				stream_AT.Add(AT75);

				Name76=(IToken)Match(input,Name,Follow._Name_in_parameter1353); 
				stream_Name.Add(Name76);



				// AST REWRITE
				// elements:          Name, AT
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleTokenStream stream_v1 = new RewriteRuleTokenStream(adaptor, "token v1", Name76);
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 269:5: -> ^( PARAMETER AT Name )
				{
				    // PrirenorXPathEval.g:269:8: ^( PARAMETER AT Name )
				    {
				    object root_1 = (object)adaptor.Nil();
				    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(PARAMETER, "PARAMETER"), root_1);

				    adaptor.AddChild(root_1, stream_AT.NextNode());
				    adaptor.AddChild(root_1, stream_v1.NextNode());

				    adaptor.AddChild(root_0, root_1);
				    }

				}

				retval.Tree = root_0;
			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "parameter"

	public class function_return : ParserRuleReturnScope<IToken>, IAstRuleReturnScope<object>
	{
		private object _tree;
		public object Tree { get { return _tree; } set { _tree = value; } }
	}

	protected virtual void Enter_function() {}
	protected virtual void Leave_function() {}

	// $ANTLR start "function"
	// PrirenorXPathEval.g:272:1: function : Name LPAR RPAR -> ^( FUNCTION Name ) ;
	[GrammarRule("function")]
	private PrirenorXPathEvalParser.function_return function()
	{
		PrirenorXPathEvalParser.function_return retval = new PrirenorXPathEvalParser.function_return();
		retval.Start = input.LT(1);

		object root_0 = null;

		IToken Name77 = null;
		IToken LPAR78 = null;
		IToken RPAR79 = null;

		object Name77_tree=null;
		object LPAR78_tree=null;
		object RPAR79_tree=null;
		RewriteRuleTokenStream stream_Name = new RewriteRuleTokenStream(adaptor,"token Name");
		RewriteRuleTokenStream stream_RPAR = new RewriteRuleTokenStream(adaptor,"token RPAR");
		RewriteRuleTokenStream stream_LPAR = new RewriteRuleTokenStream(adaptor,"token LPAR");
		try 
		{
			// PrirenorXPathEval.g:273:3: ( Name LPAR RPAR -> ^( FUNCTION Name ) )
			// PrirenorXPathEval.g:273:5: Name LPAR RPAR
			{
				Name77=(IToken)Match(input,Name,Follow._Name_in_function1374); 
				stream_Name.Add(Name77);

				LPAR78=(IToken)Match(input,LPAR,Follow._LPAR_in_function1376); 
				stream_LPAR.Add(LPAR78);

				RPAR79=(IToken)Match(input,RPAR,Follow._RPAR_in_function1378); 
				stream_RPAR.Add(RPAR79);



				// AST REWRITE
				// elements:          Name
				// token labels:      
				// rule labels:       retval
				// token list labels: 
				// rule list labels:  
				// wildcard labels: 
				retval.Tree = root_0;
				RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

				root_0 = (object)adaptor.Nil();
				// 274:5: -> ^( FUNCTION Name )
				{
				    // PrirenorXPathEval.g:274:8: ^( FUNCTION Name )
				    {
				    object root_1 = (object)adaptor.Nil();
				    root_1 = (object)adaptor.BecomeRoot((object)adaptor.Create(FUNCTION, "FUNCTION"), root_1);

				    adaptor.AddChild(root_1, stream_Name.NextNode());

				    adaptor.AddChild(root_0, root_1);
				    }

				}

				retval.Tree = root_0;
			}

			retval.Stop = input.LT(-1);

			retval.Tree = (object)adaptor.RulePostProcessing(root_0);
			adaptor.SetTokenBoundaries(retval.Tree, retval.Start, retval.Stop);
		}
		catch (RecognitionException e) 
		{
		    throw e; 
		}
		finally 
		{
		}
		return retval;
	}
	// $ANTLR end "function"

	#endregion Rules


	#region DFA

	protected override void InitDFAs()
	{
		base.InitDFAs();
		dfa1 = new DFA1(this);
		dfa13 = new DFA13(this);
		dfa15 = new DFA15(this);
	}

	private DFA1 dfa1;
	private DFA13 dfa13;
	private DFA15 dfa15;
	const string DFA1_eotS =
	    "\x08\uffff";
	const string DFA1_eofS =
	    "";
	const string DFA1_minS =
	    "";
	const string DFA1_maxS =
	    "";
	const string DFA1_acceptS =
	    "";
	const string DFA1_specialS =
	    "\x08\uffff}>";
	static readonly string[] DFA1_transitionS = {
			"",
			"",
			"",
			"",
			"",
			"\x01\x07",
			"",
			""
	};

	private partial class DFA1 : DFA
	{
		private static readonly short[] DFA1_eot;
		private static readonly short[] DFA1_eof;
		private static readonly char[] DFA1_min;
		private static readonly char[] DFA1_max;
		private static readonly short[] DFA1_accept;
		private static readonly short[] DFA1_special;
		private static readonly short[][] DFA1_transition;

		static DFA1()
		{
			DFA1_eot = DFA.UnpackEncodedString(DFA1_eotS);
			DFA1_eof = DFA.UnpackEncodedString(DFA1_eofS);
			DFA1_min = DFA.UnpackEncodedStringToUnsignedChars(DFA1_minS);
			DFA1_max = DFA.UnpackEncodedStringToUnsignedChars(DFA1_maxS);
			DFA1_accept = DFA.UnpackEncodedString(DFA1_acceptS);
			DFA1_special = DFA.UnpackEncodedString(DFA1_specialS);

			int numStates = DFA1_transitionS.Length;
			DFA1_transition = new short[numStates][];
			for ( int i=0; i < numStates; i++ )
			{
				DFA1_transition[i] = DFA.UnpackEncodedString(DFA1_transitionS[i]);
			}
		}

		public DFA1(BaseRecognizer recognizer)
		{
			this.recognizer = recognizer;
			this.decisionNumber = 1;
			this.eot = DFA1_eot;
			this.eof = DFA1_eof;
			this.min = DFA1_min;
			this.max = DFA1_max;
			this.accept = DFA1_accept;
			this.special = DFA1_special;
			this.transition = DFA1_transition;
		}
		
		public override string Description
		{
			get { return "95:2: ( filterExpr | complexXpathExpr | functionXpathExpr )"; }
		}
		
		public override void Error(NoViableAltException nvae)
		{
		}
	}
	const string DFA13_eotS =
	    "\x0d\uffff";
	const string DFA13_eofS =
	    "\x0d\uffff";
	const string DFA13_minS =
	    "";
	const string DFA13_maxS =
	    "";
	const string DFA13_acceptS =
	    "";
	const string DFA13_specialS =
	    "\x0d\uffff}>";
	static readonly string[] DFA13_transitionS = {
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"\x01\x0a",
			"",
			"",
			"",
			"\x01\x0c",
			""
	};

	private partial class DFA13 : DFA
	{
		private static readonly short[] DFA13_eot;
		private static readonly short[] DFA13_eof;
		private static readonly char[] DFA13_min;
		private static readonly char[] DFA13_max;
		private static readonly short[] DFA13_accept;
		private static readonly short[] DFA13_special;
		private static readonly short[][] DFA13_transition;

		static DFA13()
		{
			DFA13_eot = DFA.UnpackEncodedString(DFA13_eotS);
			DFA13_eof = DFA.UnpackEncodedString(DFA13_eofS);
			DFA13_min = DFA.UnpackEncodedStringToUnsignedChars(DFA13_minS);
			DFA13_max = DFA.UnpackEncodedStringToUnsignedChars(DFA13_maxS);
			DFA13_accept = DFA.UnpackEncodedString(DFA13_acceptS);
			DFA13_special = DFA.UnpackEncodedString(DFA13_specialS);

			int numStates = DFA13_transitionS.Length;
			DFA13_transition = new short[numStates][];
			for ( int i=0; i < numStates; i++ )
			{
				DFA13_transition[i] = DFA.UnpackEncodedString(DFA13_transitionS[i]);
			}
		}

		public DFA13(BaseRecognizer recognizer)
		{
			this.recognizer = recognizer;
			this.decisionNumber = 13;
			this.eot = DFA13_eot;
			this.eof = DFA13_eof;
			this.min = DFA13_min;
			this.max = DFA13_max;
			this.accept = DFA13_accept;
			this.special = DFA13_special;
			this.transition = DFA13_transition;
		}
		
		public override string Description
		{
			get { return "176:1: termExpr : ( booleanExpr | '(' logicalExpr ')' -> ^( PARENTHESES logicalExpr ) );"; }
		}
		
		public override void Error(NoViableAltException nvae)
		{
		}
	}
	const string DFA15_eotS =
	    "\x0b\uffff";
	const string DFA15_eofS =
	    "\x0b\uffff";
	const string DFA15_minS =
	    "";
	const string DFA15_maxS =
	    "";
	const string DFA15_acceptS =
	    "";
	const string DFA15_specialS =
	    "\x0b\uffff}>";
	static readonly string[] DFA15_transitionS = {
			"",
			"",
			"\x01\x06",
			"",
			"\x01\x07",
			"",
			"",
			"",
			"\x01\x0a",
			"",
			""
	};

	private partial class DFA15 : DFA
	{
		private static readonly short[] DFA15_eot;
		private static readonly short[] DFA15_eof;
		private static readonly char[] DFA15_min;
		private static readonly char[] DFA15_max;
		private static readonly short[] DFA15_accept;
		private static readonly short[] DFA15_special;
		private static readonly short[][] DFA15_transition;

		static DFA15()
		{
			DFA15_eot = DFA.UnpackEncodedString(DFA15_eotS);
			DFA15_eof = DFA.UnpackEncodedString(DFA15_eofS);
			DFA15_min = DFA.UnpackEncodedStringToUnsignedChars(DFA15_minS);
			DFA15_max = DFA.UnpackEncodedStringToUnsignedChars(DFA15_maxS);
			DFA15_accept = DFA.UnpackEncodedString(DFA15_acceptS);
			DFA15_special = DFA.UnpackEncodedString(DFA15_specialS);

			int numStates = DFA15_transitionS.Length;
			DFA15_transition = new short[numStates][];
			for ( int i=0; i < numStates; i++ )
			{
				DFA15_transition[i] = DFA.UnpackEncodedString(DFA15_transitionS[i]);
			}
		}

		public DFA15(BaseRecognizer recognizer)
		{
			this.recognizer = recognizer;
			this.decisionNumber = 15;
			this.eot = DFA15_eot;
			this.eof = DFA15_eof;
			this.min = DFA15_min;
			this.max = DFA15_max;
			this.accept = DFA15_accept;
			this.special = DFA15_special;
			this.transition = DFA15_transition;
		}
		
		public override string Description
		{
			get { return "181:1: booleanExpr : ( anyExpr ( ( ( '=' | '==' ) | ( '!=' | '<>' ) | '<' | '>' | '<=' | '>=' | LikeToken ) anyExpr | ( IsNull | IsNotNull ) ) | inExpr );"; }
		}
		
		public override void Error(NoViableAltException nvae)
		{
		}
	}
 

	#endregion DFA
	#region Follow sets

	private static class Follow
	{
		public static readonly BitSet _filterExpr_in_main461 = new BitSet(new ulong[]{0x0UL});
		public static readonly BitSet _complexXpathExpr_in_main471 = new BitSet(new ulong[]{0x0UL});
		public static readonly BitSet _functionXpathExpr_in_main479 = new BitSet(new ulong[]{0x0UL});
		public static readonly BitSet _EOF_in_main493 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _Name_in_functionXpathExpr510 = new BitSet(new ulong[]{0x0000000000000010UL});
		public static readonly BitSet _LPAR_in_functionXpathExpr512 = new BitSet(new ulong[]{0x0000010010000000UL});
		public static readonly BitSet _functionXPathArg_in_functionXpathExpr516 = new BitSet(new ulong[]{0x0000000000000020UL});
		public static readonly BitSet _RPAR_in_functionXpathExpr518 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _DISTINCT_FUNCTION_in_functionXpathExpr543 = new BitSet(new ulong[]{0x0000000000000010UL});
		public static readonly BitSet _LPAR_in_functionXpathExpr545 = new BitSet(new ulong[]{0x0000010010000000UL});
		public static readonly BitSet _functionXPathArg_in_functionXpathExpr549 = new BitSet(new ulong[]{0x0000000000000020UL});
		public static readonly BitSet _RPAR_in_functionXpathExpr551 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _complexXpathExpr_in_functionXPathArg575 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _functionXpathExpr_in_functionXPathArg580 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _complexXPathItem_in_complexXpathExpr604 = new BitSet(new ulong[]{0x0000000000000402UL});
		public static readonly BitSet _DOT_in_complexXpathExpr611 = new BitSet(new ulong[]{0x0000010000000000UL});
		public static readonly BitSet _complexXPathItem_in_complexXpathExpr613 = new BitSet(new ulong[]{0x0000000000000402UL});
		public static readonly BitSet _xpathItem_in_complexXPathItem644 = new BitSet(new ulong[]{0x0000000000000042UL});
		public static readonly BitSet _LBRAC_in_complexXPathItem655 = new BitSet(new ulong[]{0x003C030000012010UL});
		public static readonly BitSet _filterExpr_in_complexXPathItem658 = new BitSet(new ulong[]{0x0000000000000080UL});
		public static readonly BitSet _RBRAC_in_complexXPathItem660 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _logicalExpr_in_filterExpr694 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _ruleExpr_in_filterExpr708 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _emptyFilter_in_filterExpr723 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _Whitespace_in_emptyFilter757 = new BitSet(new ulong[]{0x0000020000000002UL});
		public static readonly BitSet _relativeXPathExpr_in_xpathExpr783 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _absoluteXPathExpr_in_xpathExpr790 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _LESS_in_absoluteXPathExpr813 = new BitSet(new ulong[]{0x0000010000000000UL});
		public static readonly BitSet _xpathItem_in_absoluteXPathExpr815 = new BitSet(new ulong[]{0x0000000000020400UL});
		public static readonly BitSet _DOT_in_absoluteXPathExpr824 = new BitSet(new ulong[]{0x0000010000000000UL});
		public static readonly BitSet _xpathItem_in_absoluteXPathExpr826 = new BitSet(new ulong[]{0x0000000000020400UL});
		public static readonly BitSet _GREATER_in_absoluteXPathExpr837 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _xpathItem_in_relativeXPathExpr873 = new BitSet(new ulong[]{0x0000000000000402UL});
		public static readonly BitSet _DOT_in_relativeXPathExpr883 = new BitSet(new ulong[]{0x0000010000000000UL});
		public static readonly BitSet _xpathItem_in_relativeXPathExpr885 = new BitSet(new ulong[]{0x0000000000000402UL});
		public static readonly BitSet _Name_in_xpathItem928 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _LESS_in_ruleExpr952 = new BitSet(new ulong[]{0x0000040000000000UL});
		public static readonly BitSet _RuleId_in_ruleExpr954 = new BitSet(new ulong[]{0x0000010000000000UL});
		public static readonly BitSet _Name_in_ruleExpr956 = new BitSet(new ulong[]{0x2000000000020000UL});
		public static readonly BitSet _61_in_ruleExpr958 = new BitSet(new ulong[]{0x0000000000020000UL});
		public static readonly BitSet _GREATER_in_ruleExpr960 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _termExpr_in_logicalExpr983 = new BitSet(new ulong[]{0x0000180000000002UL});
		public static readonly BitSet _set_in_logicalExpr995 = new BitSet(new ulong[]{0x003C010000012010UL});
		public static readonly BitSet _termExpr_in_logicalExpr1013 = new BitSet(new ulong[]{0x0000180000000002UL});
		public static readonly BitSet _booleanExpr_in_termExpr1036 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _LPAR_in_termExpr1044 = new BitSet(new ulong[]{0x003C010000012010UL});
		public static readonly BitSet _logicalExpr_in_termExpr1046 = new BitSet(new ulong[]{0x0000000000000020UL});
		public static readonly BitSet _RPAR_in_termExpr1048 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _anyExpr_in_booleanExpr1074 = new BitSet(new ulong[]{0x0000E00000FF0000UL});
		public static readonly BitSet _set_in_booleanExpr1083 = new BitSet(new ulong[]{0x003C010000012010UL});
		public static readonly BitSet _anyExpr_in_booleanExpr1143 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _set_in_booleanExpr1149 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _inExpr_in_booleanExpr1170 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _xpathExpr_in_inExpr1186 = new BitSet(new ulong[]{0x0003000000000000UL});
		public static readonly BitSet _set_in_inExpr1190 = new BitSet(new ulong[]{0x0000000000000010UL});
		public static readonly BitSet _LPAR_in_inExpr1202 = new BitSet(new ulong[]{0x003C010000012010UL});
		public static readonly BitSet _anyExpr_in_inExpr1209 = new BitSet(new ulong[]{0x0000000000004020UL});
		public static readonly BitSet _COMMA_in_inExpr1220 = new BitSet(new ulong[]{0x003C010000012010UL});
		public static readonly BitSet _anyExpr_in_inExpr1223 = new BitSet(new ulong[]{0x0000000000004020UL});
		public static readonly BitSet _RPAR_in_inExpr1243 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _xpathExpr_in_anyExpr1259 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _simpleExpr_in_anyExpr1267 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _LPAR_in_anyExpr1272 = new BitSet(new ulong[]{0x003C010000002000UL});
		public static readonly BitSet _simpleExpr_in_anyExpr1274 = new BitSet(new ulong[]{0x0000000000000020UL});
		public static readonly BitSet _RPAR_in_anyExpr1276 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _String_in_simpleExpr1295 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _Number_in_simpleExpr1304 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _Boolean_in_simpleExpr1314 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _Null_in_simpleExpr1323 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _parameter_in_simpleExpr1333 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _function_in_simpleExpr1338 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _AT_in_parameter1349 = new BitSet(new ulong[]{0x0000010000000000UL});
		public static readonly BitSet _Name_in_parameter1353 = new BitSet(new ulong[]{0x0000000000000002UL});
		public static readonly BitSet _Name_in_function1374 = new BitSet(new ulong[]{0x0000000000000010UL});
		public static readonly BitSet _LPAR_in_function1376 = new BitSet(new ulong[]{0x0000000000000020UL});
		public static readonly BitSet _RPAR_in_function1378 = new BitSet(new ulong[]{0x0000000000000002UL});
	}

	#endregion Follow sets
}
}
