/*
 * Static checks used by the scenario operations. Each public check compares an expected value with
 * what a request produced and throws a dedicated assert exception with a readable message when
 * they disagree. WorkFlow compares response types, Data dispatches on AssertCheck to an equality
 * or numeric comparison, and UI reuses the same equality check for rendered properties. Equality
 * first tries to read both strings as JSON arrays and compare them element by element, then falls
 * back to a case-insensitive string comparison. Numeric checks parse both sides as decimals and
 * turn a parse failure into the inner exception.
 */
using System;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
using Prirenor.AutoTesting.Scenario.WebDriver;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Prirenor.AutoTesting.Scenario.Operations
{
    class Assert
    {
        /// <summary>
        /// Enum values are compared directly. On a mismatch both names appear upper-cased in the
        /// message, and errorDetail becomes the inner exception's message.
        /// </summary>
        public static void WorkFlow(ResponseType expectedResponse, ResponseType returnedResponse, string errorDetail)
        {
            if (expectedResponse != returnedResponse)
            {
                // If response does not match expectation
                string message = CreateWorkFlowErrorMessage(expectedResponse.ToString(), returnedResponse.ToString());
                throw new AssertWorkflowException(message, CreateInnerException(errorDetail));
            }
        }

        /// <summary>
        /// Only an ArgumentException is caught, which ParseElements raises for non-numeric input,
        /// so the parse error itself becomes the inner exception instead of errorDetail. An
        /// unlisted check value hits the default branch, leaves isValid false and therefore fails.
        /// renderDataModel matters only for Equals, where its ExcludeIndex can skip one array
        /// position.
        /// </summary>
        public static void Data(AssertCheck check, RenderDataModel renderDataModel, string name, string expected, string actual, string errorDetail)
        {
            Exception exception = null;
            bool isValid = false;
            try
            {
                
                switch (check)
                {
                    case AssertCheck.Equals:
                        isValid = CheckDataEquals(expected, actual, renderDataModel);
                        break;
                    case AssertCheck.GreaterThan:
                        isValid = CheckDataGreater(expected, actual);
                        break;
                    case AssertCheck.GreaterOrEqual:
                        isValid = CheckDataGreaterEqual(expected, actual);
                        break;
                    case AssertCheck.LessThan:
                        isValid = CheckDataLess(expected, actual);
                        break;
                    case AssertCheck.LessOrEqual:
                        isValid = CheckDataLessEqual(expected, actual);
                        break;
                    default:
                        break;

                }
            }
            catch (ArgumentException e)
            {
                isValid = false;
                exception = e;
            }
            
            if(!isValid)
            {
                // If response does not match expectation
                string message = CreateDataErrorMessage(name, expected, actual, check);
                throw new AssertDataException(message, exception ?? CreateInnerException(errorDetail));
            }
        }

        /// <summary>
        /// No render data model is passed, so the array comparison skips no index. Both xpath and
        /// property must be non-null because the message upper-cases them.
        /// </summary>
        public static void UI(string xpath, string property, string expected, string actual)
        {
            if (!CheckDataEquals(expected, actual, null))
            {
                // If response does not match expectation
                string message = CreateUiErrorMessage(property, xpath, expected, actual);
                throw new AssertUiException(message);
            }
        }

        /// <summary>
        /// Creates the UI error message.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="xpath">The xpath.</param>
        /// <param name="expected">The expected.</param>
        /// <param name="actual">The actual.</param>
        /// <returns>The error message string.</returns>
        private static string CreateUiErrorMessage(string property, string xpath, string expected, string actual)
        {
            string message = string.Format("The property \"{0}\" of \"{1}\" render element is supposed to have a value of \"{2}\", but has a \"{3}\" value, instead.", property.ToUpper(), xpath.ToUpper(), expected, actual);

            return message;
        }
        /// <summary>
        /// A successful array comparison returns true at once; any other outcome falls through to
        /// the string comparison, so a bracketed value can still match as text. Example: expected
        /// "[1,2]" and actual "[1, 2]" differ as strings, but both parse to two leaf elements whose
        /// texts match, so the check passes. Two nulls compare as equal.
        /// </summary>
        private static bool CheckDataEquals(string expected, string actual, RenderDataModel renderDataModel)
        {
            if (expected != null && expected.StartsWith("["))
            {
                var result = CheckArrayEquals(expected, actual, renderDataModel);
                if (result.Item1 == ArrayEqualsResult.AreEqual)
                {
                    return true;
                }
            }
            return String.Compare(expected, actual, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// ParseElements returns the actual value first, so this passes when actual exceeds
        /// expected: expected "5" and actual "7" give 7 &gt; 5, which is true.
        /// </summary>
        private static bool CheckDataGreater(string expected, string actual)
        {
            var tuple = ParseElements(expected, actual);
            return tuple.Item1 > tuple.Item2;
        }

        private static bool CheckDataGreaterEqual(string expected, string actual)
        {
            var tuple = ParseElements(expected, actual);
            return tuple.Item1 >= tuple.Item2;
        }

        /// <summary>
        /// The order is the same as above, so this passes when actual is below expected, e.g.
        /// expected "10" and actual "3".
        /// </summary>
        private static bool CheckDataLess(string expected, string actual)
        {
            var tuple = ParseElements(expected, actual);
            return tuple.Item1 < tuple.Item2;
        }

        private static bool CheckDataLessEqual(string expected, string actual)
        {
            var tuple = ParseElements(expected, actual);
            return tuple.Item1 <= tuple.Item2;
        }

        public enum ArrayEqualsResult
        {
            InputIsNotArray,
            RowCountDifferent,
            ColumnCountDifferent,
            ValueDifferent,
            AreEqual
        }
        /// <summary>
        /// Compares row counts first, then the child count of each element. Elements that have
        /// children are compared by recursing; leaf elements are compared with CheckDataEquals. The
        /// first difference returns with a message, but CheckDataEquals only checks whether the
        /// result is AreEqual. renderDataModel is passed down to every level, so ExcludeIndex skips
        /// a leaf at that position in every nested array. With ExcludeIndex 0, [["id1","a"]] and
        /// [["id2","a"]] compare as equal. An element that is a JSON object has children but is not
        /// an array, so its recursive call returns InputIsNotArray and the comparison fails.
        /// </summary>
        private static Tuple<ArrayEqualsResult, string> CheckArrayEquals(string expected, string actual, RenderDataModel renderDataModel)
        {
            var expectedArray = TryParseArray(expected);
            var actualArray = TryParseArray(actual);

            // If either side is not a JSON array the comparison ends here; CheckDataEquals treats
            // this as no match and then compares the plain strings.
            if (expectedArray == null || actualArray == null)
            {
                return new Tuple<ArrayEqualsResult, string>(ArrayEqualsResult.InputIsNotArray, "");
            }

            if (expectedArray.Count != actualArray.Count)
            {
                return new Tuple<ArrayEqualsResult, string>(ArrayEqualsResult.RowCountDifferent, "Array is supposed to have " + expectedArray.Count + " element(s); found " + actualArray.Count + " element(s)");
            }

            for (var i = 0; i < actualArray.Count; i++)
            {
                var actualElement = actualArray[i];
                var expectedElement = expectedArray[i];

                var expectedElementCount = actualElement.Count<JToken>();
                var actualElementCount = expectedElement.Count<JToken>();
                if (actualElementCount != expectedElementCount)
                {
                    return new Tuple<ArrayEqualsResult, string>(ArrayEqualsResult.ColumnCountDifferent, "Element is supposed to have " + actualElementCount + " value(s); found " + expectedElementCount + " value(s)");
                }

                if (expectedElementCount > 0)
                {
                    var result = CheckArrayEquals(expectedElement.ToString(), actualElement.ToString(), renderDataModel);
                    if (result.Item1 != ArrayEqualsResult.AreEqual)
                    {
                        return result;
                    }
                }
                else
                {
                    // Without a render data model the index is -1, which no loop position equals,
                    // so every leaf is compared.
                    var excludeIndex = renderDataModel != null ? renderDataModel.ExcludeIndex : -1;
                    if (i != excludeIndex)
                    {
                        // Leaf tokens are compared by their text with no render model, so each
                        // value is matched case-insensitively.
                        var isDataEquals = CheckDataEquals(actualElement.ToString(), expectedElement.ToString(), null);
                        if (!isDataEquals)
                        {
                            return new Tuple<ArrayEqualsResult, string>(ArrayEqualsResult.ColumnCountDifferent, "Different values found on index " + i + "; expected " + actualElementCount + ", found " + expectedElementCount);
                        }
                    }
                }
            }

            return new Tuple<ArrayEqualsResult, string>(ArrayEqualsResult.AreEqual, "");
        }


        /// <summary>
        /// Tries to parse string into JArray
        /// </summary>
        /// <param name="json">The json.</param>
        /// <returns></returns>
        private static JArray TryParseArray(string json)
        {
            // Any parse failure, including text that is valid JSON but not an array, yields null
            // instead of an exception.
            JArray jarray;
            try
            {
                jarray = JArray.Parse(json);
            }
            catch (Exception)
            {
                return null;
            }

            return jarray;
        }


        /// <summary>
        /// Parses the DataAssert elements to decimal.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns></returns>
        private static Tuple<decimal, decimal> ParseElements(string first, string second)
        {
            // element records which argument failed, for the message. If first does not parse it
            // stays first; if first parses but second does not, it becomes second. The returned
            // tuple puts second (actual) before first (expected), and the comparison methods rely
            // on that order. decimal.TryParse uses the current culture.
            var element = first;

            decimal expected;
            if (decimal.TryParse(first, out expected))
            {
                decimal actual;
                if (decimal.TryParse(second, out actual))
                {
                    return Tuple.Create(actual, expected);
                }

                element = second;
            }

            throw new ArgumentException("Can't convert argument " + element + " to a number");
        }

        /// <summary>
        /// Creates the data error message.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="expected">The expected.</param>
        /// <param name="actual">The actual.</param>
        /// <returns></returns>
        private static string CreateDataErrorMessage(string name, string expected, string actual, AssertCheck check)
        {
            // name must be non-null because it is upper-cased; the check name is upper-cased too,
            // e.g. GREATERTHAN.
            string message = string.Format("The inputParameters \"{0}\" is supposed to have a value \"{1}\" to \"{2}\", but has a \"{3}\" value, instead.", name.ToUpper(), check.ToString().ToUpper(), expected, actual);

            return message;
        }

        /// <summary>
        /// Creates the workflow error message.
        /// </summary>
        /// <param name="expected">The expected.</param>
        /// <param name="actual">The actual.</param>
        /// <returns></returns>
        private static string CreateWorkFlowErrorMessage(string expected, string actual)
        {
            string message = string.Format("The request expected a \"{0}\" response, but returned a \"{1}\" response, instead.", expected.ToUpper(), actual.ToUpper());

            return message;
        }

        private static Exception CreateInnerException(string detail)
        {
            return new Exception(detail);
        }

        public enum AssertCheck
        {
            Equals,
            GreaterThan,
            LessThan,
            GreaterOrEqual,
            LessOrEqual
        }

        public enum AssertType
        {
            Workflow,
            Data,
            UI
        }
    }
}
