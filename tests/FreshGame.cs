using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

/// <summary>
/// The game and the engine keep their state in statics, as for one run of the program. A test
/// that starts the game runs in a fresh copy of them: it begins with
/// <c>if (FreshGame.Run(this)) return;</c>, which runs the same test again in a new load of the
/// assemblies and returns true; inside that copy it returns false and the test goes on. A restart
/// is one more copy: <c>FreshGame.Run(this, nameof(Method))</c> runs that method in it.
/// </summary>
public static class FreshGame
{
	public static bool Run(object test, [CallerMemberName] string method = null)
	{
		if (AssemblyLoadContext.GetLoadContext(typeof(FreshGame).Assembly) != AssemblyLoadContext.Default)
		{
			return false;
		}
		CopyContext context = new CopyContext();
		try
		{
			Assembly tests = context.LoadFromAssemblyPath(typeof(FreshGame).Assembly.Location);
			Type type = tests.GetType(test.GetType().FullName);
			type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(Activator.CreateInstance(type), null);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		finally
		{
			context.Unload();
		}
		return true;
	}

	private class CopyContext : AssemblyLoadContext
	{
		public CopyContext() : base(true)
		{
		}

		protected override Assembly Load(AssemblyName name)
		{
			if (name.Name == "Game")
			{
				return LoadFromAssemblyPath(Path.Combine(Path.GetDirectoryName(typeof(FreshGame).Assembly.Location), "Game.dll"));
			}
			return null;
		}
	}
}
