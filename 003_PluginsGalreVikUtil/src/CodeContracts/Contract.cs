/*
 * Contract checks arguments and results at run time and throws when a condition fails. Requires
 * (preconditions) and Ensures (postconditions) each expose methods marked Conditional, which the
 * compiler keeps only in builds defining DEBUG or UNITY_EDITOR. Each of these forwards to a nested
 * Always class whose checks stay in every build. Always picks a fixed message and an inner
 * exception type, then calls the private ContractVerifier. The verifier builds that inner
 * exception first and, when the check fails, throws ContractViolatedException wrapping it, so a
 * caller catching only the inner type will not catch these failures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;

namespace Plugins.GalreVik.Util.CodeContracts
{
	public static class Contract
	{
		/// <summary>
		/// Every failed check throws this type. The ArgumentException, ArgumentNullException or
		/// InvalidOperationException chosen by the caller is carried only as InnerException, with
		/// the bare message on the outer exception and the formatted message on the inner one.
		/// </summary>
		public class ContractViolatedException : Exception 
		{
			public ContractViolatedException()
			{}

			public ContractViolatedException(string message) : base(message)
			{}

			public ContractViolatedException(string message, Exception inner) : base(message, inner)
			{}
		}

		/// <summary>
		/// Use Debug.Assert if code contracts for C# were supported in unity
		/// </summary>
		static class ContractVerifier
		{
			/// <summary>
			/// Fails for a null sequence or any null item; an empty sequence passes. An object[] is
			/// checked in place, and any other sequence is first copied to an array via
			/// Cast&lt;object&gt;. Value-type items arrive boxed and are never null, so a
			/// List&lt;int&gt; passes unless the list itself is null. The inner exception is
			/// created through Activator with ctorMsg before any test, on every call. That needs
			/// TException to have a public constructor taking one string, which the new()
			/// constraint alone does not guarantee.
			/// </summary>
			[AssertionMethod]
			[ContractAnnotation("param:null=>halt")]
			public static void AllNotNull<TException>(string msg, [CanBeNull] IEnumerable param)
				where TException : Exception, new()
			{
				var ctorMsg = $"{msg}:param expected no item to be null";
				var e = (TException)Activator.CreateInstance(typeof(TException), ctorMsg);

				if (param == null)
					throw new ContractViolatedException(msg, e);

				var items = param as object[] ?? param.Cast<object>().ToArray();

				if (items.Any(p => p == null))
					throw new ContractViolatedException(msg, e);
			}

			/// <summary>
			/// Checks the sequence and then each item, stopping at the first null.
			/// IEnumerable&lt;T&gt; is covariant for reference types, so a List&lt;string&gt;
			/// passed to Requires.NotNull or Ensures.NotNull binds to the IEnumerable&lt;object&gt;
			/// overloads that lead here and has its items checked. A List&lt;int&gt; does not
			/// convert, falls to the object overload and has only the list reference checked.
			/// </summary>
			[AssertionMethod]
			[ContractAnnotation("param:null=>halt")]
			public static void NotNull<TException>(string msg, [CanBeNull] IEnumerable<object> param)
				where TException : Exception, new()
			{
				var ctorMsg = $"{msg}:{param} expected to be not null";
				var e = (TException)Activator.CreateInstance(typeof(TException), ctorMsg);

				if (param == null)
					throw new ContractViolatedException(msg, e);

				if (param.Any(p => p == null))
					throw new ContractViolatedException(msg, e);
			}

			/// <summary>
			/// Only the reference itself is tested; a Nullable with no value boxes to null and so
			/// fails too.
			/// </summary>
			[AssertionMethod]
			[ContractAnnotation("param:null=>halt")]
			public static void NotNull<TException>(string msg, [CanBeNull] object param)
				where TException : Exception, new()
			{
				var ctorMsg = $"{msg}:{param} expected to be not null";
				var e = (TException)Activator.CreateInstance(typeof(TException), ctorMsg);

				if (param == null)
					throw new ContractViolatedException(msg, e);
			}


			/// <summary>
			/// Fails for a null sequence or any item that is null or ""; an empty sequence passes.
			/// Any stops at the first failing item, so a deferred query is only run that far.
			/// </summary>
			[AssertionMethod]
			[ContractAnnotation("param:null=>halt")]
			public static void NotNullNotEmpty<TException>(string msg, [CanBeNull] IEnumerable<string> param)
				where TException : Exception, new()
			{
				var ctorMsg = $"{msg}:{param} expected to be not null and not empty";
				var e = (TException)Activator.CreateInstance(typeof(TException), ctorMsg);
				
				if (param == null)
					throw new ContractViolatedException(msg, e);

				if (param.Any(string.IsNullOrEmpty))
					throw new ContractViolatedException(msg, e);
			}

			
			/// <summary>
			/// Whitespace is not trimmed: " " passes while null and "" fail.
			/// </summary>
			[AssertionMethod]
			[ContractAnnotation("param:null=>halt")]
			public static void NotNullNotEmpty<TException>(string msg, [CanBeNull] string param)
				where TException : Exception, new()
			{
				var ctorMsg = $"{msg}:{param} expected to be not null and not empty";
				var e = (TException) Activator.CreateInstance(typeof(TException), ctorMsg);

				if (string.IsNullOrEmpty(param))
					throw new ContractViolatedException(msg, e);
			}


			/// <summary>
			/// Passes only when every flag is true, so {true, false} fails. An empty sequence
			/// passes as well.
			/// </summary>
			[AssertionMethod]
			[ContractAnnotation("param:null=>halt")]
			public static void True<TException>(string msg, [CanBeNull] IEnumerable<bool> param)
				where TException : Exception, new()
			{
				var ctorMsg = $"{msg}:{param} expected to be true";
				var e = (TException) Activator.CreateInstance(typeof(TException), ctorMsg);

				if (param == null)
					throw new ContractViolatedException(msg, e);

				if (param.Any(b => !b))
					throw new ContractViolatedException(msg, e);
			}
			
			/// <summary>
			/// Single-flag form; for a false flag the inner message reads msg followed by ":False
			/// expected to be true".
			/// </summary>
			[AssertionMethod]
			[ContractAnnotation("param:false=>halt")]
			public static void True<TException>(string msg, bool param)
				where TException : Exception, new()
			{
				var ctorMsg = $"{msg}:{param} expected to be true";
				var e = (TException) Activator.CreateInstance(typeof(TException), ctorMsg);

				if (!param)
					throw new ContractViolatedException(msg, e);
			}
			

			/// <summary>
			/// Mirror of the sequence True check: fails at the first true flag, and an empty
			/// sequence passes.
			/// </summary>
			[AssertionMethod]
			[ContractAnnotation("param:null=>halt")]
			public static void False<TException>(string msg, [CanBeNull] IEnumerable<bool> param)
				where TException : Exception, new()
			{
				var ctorMsg = $"{msg}:{param} expected to be false";
				var e = (TException) Activator.CreateInstance(typeof(TException), ctorMsg);

				if (param == null)
					throw new ContractViolatedException(msg, e);

				if (param.Any(b => b))
					throw new ContractViolatedException(msg, e);
			}

			[AssertionMethod]
			[ContractAnnotation("param:true=>halt")]
			public static void False<TException>(string msg, bool param)
				where TException : Exception, new()
			{
				var ctorMsg = $"{msg}:{param} expected to be false";
				var e = (TException) Activator.CreateInstance(typeof(TException), ctorMsg);

				if (param)
					throw new ContractViolatedException(msg, e);
			}


			/// <summary>
			/// Two nulls count as equal and return early, while exactly one null fails. Otherwise
			/// param1.Equals decides, so reference types without an override compare by identity
			/// and boxed values compare by value. For example, 3 and 3 pass, but 3 and 3L fail
			/// because Int32.Equals rejects a boxed Int64.
			/// </summary>
			[AssertionMethod]
			[ContractAnnotation("param1:null=>halt;param2:null=>halt")]
			public static void Equal<TException>(string msg, object param1, [CanBeNull] object param2)
				where TException : Exception, new()
			{
				var ctorMsg = $"{msg}:{param1} expected to be equal to {param1} and {param2}";
				var e = (TException) Activator.CreateInstance(typeof(TException), ctorMsg);

				if (param1 == null && param2 == null)
					return;
				
				if (param1 == null || param2 == null)
					throw new ContractViolatedException(msg, e);
				
				if (!param1.Equals(param2))
					throw new ContractViolatedException(msg, e);
			}

			/// <summary>
			/// Same null rules as the object overload. Otherwise SequenceEqual compares item by
			/// item with the default comparer, so lengths and order must match: {a, b} against {b,
			/// a} fails.
			/// </summary>
			[AssertionMethod]
			[ContractAnnotation("param1:null=>halt;param2:null=>halt")]
			public static void Equal<TException>(string msg, IEnumerable<object> param1, IEnumerable<object> param2)
				where TException : Exception, new()
			{
				var ctorMsg = $"{msg}:{param1} expected to be equal to {param2}";
				var e = (TException)Activator.CreateInstance(typeof(TException), ctorMsg);

				if (param1 == null && param2 == null)
					return;
				
				if (param1 == null || param2 == null)
					throw new ContractViolatedException(msg, e);
				
				if (!param1.SequenceEqual(param2))
					throw new ContractViolatedException(msg, e);
			}

			/// <summary>
			/// Fails only when the Nullable has no value; there is no separate null case as in the
			/// reference checks.
			/// </summary>
			[AssertionMethod]
			[ContractAnnotation("param:null=>halt")]
			public static void HasValue<TException, T>(string msg, T? param)
				where TException : Exception, new()
				where T : struct
			{
				var ctorMsg = $"{msg}:{param} expected to have a value";
				var e = (TException) Activator.CreateInstance(typeof(TException), ctorMsg);

				if (param.HasValue == false)
					throw new ContractViolatedException(msg, e);
			}

			
			/// <summary>
			/// Fails when the property object is null, has no value yet, or holds null. The ||
			/// chain short-circuits, so HasValue and Value are read only on a non-null param.
			/// </summary>
			[AssertionMethod]
			[ContractAnnotation("param:null=>halt")]
			public static void HasValueNotNull<TException, T>(string msg, T param)
				where TException : Exception, new()
				where T : ReactiveProperty<T>
			{
				var ctorMsg = $"{msg}:{param} expected to have a value other than null";
				var e = (TException) Activator.CreateInstance(typeof(TException), ctorMsg);

				if (param == null || param.HasValue == false || param.Value == null)
					throw new ContractViolatedException(msg, e);
			}
		}

		/// <summary>
		/// Postcondition checks; the messages passed on by Always speak of return values.
		/// </summary>
		public static class Ensures
		{
			/// <summary>
			/// With Conditional, a call site compiled without DEBUG and UNITY_EDITOR drops the call
			/// entirely, including evaluation of its argument. An argument with side effects
			/// therefore runs only in those builds.
			/// </summary>
			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNull(IEnumerable<object> param) => Always.NotNull(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNull(object param) => Always.NotNull(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void True(IEnumerable<bool> param) => Always.True(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void True(bool param) => Always.True(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void False(IEnumerable<bool> param) => Always.False(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void False(bool param) => Always.False(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNullNotEmpty(IEnumerable<string> param) => Always.NotNullNotEmpty(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNullNotEmpty(string param) => Always.NotNullNotEmpty(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void AllNotNull(IEnumerable param) => Always.AllNotNull(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void HasValue<T>(T? param) where T : struct => Always.HasValue(param);
			
			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void HasValueNotNull<T>(T param) where T : ReactiveProperty<T> => Always.HasValueNotNull(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void Equal(IEnumerable<object> param1, IEnumerable<object> param2) => Always.Equal(param1, param2);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void Equal(object param1, object param2) => Always.Equal(param1, param2);

			/// <summary>
			/// Unconditional checks, compiled into every build. NotNull and True wrap
			/// InvalidOperationException, and NotNullNotEmpty wraps ArgumentNullException. False,
			/// AllNotNull, HasValue, HasValueNotNull and Equal wrap ArgumentException.
			/// </summary>
			public static class Always
			{
				public static void NotNull(IEnumerable<object> param) => 
					ContractVerifier.NotNull<InvalidOperationException>("Contract ensures return value to not be null", param);
				public static void NotNull(object param) => 
					ContractVerifier.NotNull<InvalidOperationException>("Contract ensures return value to not be null", param);
				
				public static void True(IEnumerable<bool> param) => 
					ContractVerifier.True<InvalidOperationException>("Contract requires return value to be true", param);
				public static void True(bool param) => 
					ContractVerifier.True<InvalidOperationException>("Contract requires return value to be true", param);
				
				public static void False(IEnumerable<bool> param) => 
					ContractVerifier.False<ArgumentException>("Contract requires return value to be be false", param);
				public static void False(bool param) => 
					ContractVerifier.False<ArgumentException>("Contract requires return value to be be false", param);

				public static void NotNullNotEmpty(IEnumerable<string> param) => 
					ContractVerifier.NotNullNotEmpty<ArgumentNullException>("Contract ensures return value to be not null and not empty", param);
				public static void NotNullNotEmpty(string param) => 
					ContractVerifier.NotNullNotEmpty<ArgumentNullException>("Contract ensures return value to be not null and not empty", param);

				public static void AllNotNull(IEnumerable param) => 
					ContractVerifier.AllNotNull<ArgumentException>("Contract ensures no item to be null", param);
				
				public static void HasValue<T>(T? param) where T : struct => 
					ContractVerifier.HasValue<ArgumentException, T>("Contract ensures Nullable to have a value != null", param);
				public static void HasValueNotNull<T>(T param) where T : ReactiveProperty<T> => 
					ContractVerifier.HasValueNotNull<ArgumentException, T>("Contract ensures ReactiveProperty to have a value != null", param);

				public static void Equal(IEnumerable<object> param1, IEnumerable<object> param2) => 
					ContractVerifier.Equal<ArgumentException>("Contract ensures both sequences to be equal", param1, param2);
				public static void Equal(object param1, object param2) => 
					ContractVerifier.Equal<ArgumentException>("Contract ensures both objects to be equal", param1, param2);
			}
		}

		/// <summary>
		/// Precondition checks on arguments and conditions, stripped by Conditional in the same way
		/// as Ensures.
		/// </summary>
		public static class Requires
		{
			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNull(IEnumerable<object> param) => 
				Always.NotNull(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNull(object param) => 
				Always.NotNull(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNullNotEmpty(IEnumerable<string> param) => 
				Always.NotNullNotEmpty(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void NotNullNotEmpty(string param) => 
				Always.NotNullNotEmpty(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void True(IEnumerable<bool> param) => 
				Always.True(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void True(bool param) => 
				Always.True(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void False(IEnumerable<bool> param) => 
				Always.False(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void False(bool param) => 
				Always.False(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void AllNotNull(IEnumerable param) =>
				Always.AllNotNull(param);
			
			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void HasValue<T>(T? param) where T : struct => 
				Always.HasValue(param);
			
			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void HasValueNotNull<T>(T param) where T : ReactiveProperty<T> => 
				Always.HasValueNotNull(param);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void Equal(IEnumerable<object> param1, IEnumerable<object> param2) => 
				Always.Equal(param1, param2);

			[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
			public static void Equal(object param1, object param2) => 
				Always.Equal(param1, param2);

			/// <summary>
			/// Unconditional precondition checks. NotNull and NotNullNotEmpty wrap
			/// ArgumentNullException; every other check here wraps ArgumentException.
			/// </summary>
			public static class Always
			{
				public static void NotNull(object param) => 
					ContractVerifier.NotNull<ArgumentNullException>("Contract requires parameter to be not null", param);
				public static void NotNull(IEnumerable<object> param) => 
					ContractVerifier.NotNull<ArgumentNullException>("Contract requires parameter to be not null", param);

				public static void True(IEnumerable<bool> param) => 
					ContractVerifier.True<ArgumentException>("Contract requires condition to be true", param);
				public static void True(bool param) => 
					ContractVerifier.True<ArgumentException>("Contract requires condition to be true", param);

				public static void False(IEnumerable<bool> param) => 
					ContractVerifier.False<ArgumentException>("Contract requires condition to be false", param);
				public static void False(bool param) => 
					ContractVerifier.False<ArgumentException>("Contract requires condition to be false", param);

				public static void NotNullNotEmpty(IEnumerable<string> param) => 
					ContractVerifier.NotNullNotEmpty<ArgumentNullException>("Contract requires parameter to be not null and not empty", param);
				public static void NotNullNotEmpty(string param) => 
					ContractVerifier.NotNullNotEmpty<ArgumentNullException>("Contract requires parameter to be not null and not empty", param);

				/// <summary>
				/// Takes the non-generic IEnumerable, so collections of value types such as int[]
				/// are accepted here, where the IEnumerable&lt;object&gt; overloads would not bind.
				/// </summary>
				public static void AllNotNull(IEnumerable param) =>
					ContractVerifier.AllNotNull<ArgumentException>("Contract requires all parameter values to be != null", param);
				
				public static void HasValue<T>(T? param) where T : struct =>
					ContractVerifier.HasValue<ArgumentException, T>("Contract requires Nullable to have a value != null", param);
				public static void HasValueNotNull<T>(T param) where T : ReactiveProperty<T> =>
					ContractVerifier.HasValueNotNull<ArgumentException, T>("Contract requires ReactiveProperty to have a value != null", param);

				public static void Equal(IEnumerable<object> param1, IEnumerable <object> param2) => 
					ContractVerifier.Equal<ArgumentException>("Contract requires both sequences to be equal", param1, param2);
				public static void Equal(object param1, object param2) => 
					ContractVerifier.Equal<ArgumentException>("Contract requires both objects to be equal", param1, param2);
			}
		}
	}
}
