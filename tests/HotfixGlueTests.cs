using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using ETModel;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using ILRuntime.Runtime.Intepreter;
using UnityEngine;
using Xunit;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace Tests
{
	/// <summary>
	/// The generated bindings registered by CLRBindings.Initialize and called on the
	/// stand-in's interpreter stack, and the adaptors built on AdaptHelper and MyAdaptor.
	/// </summary>
	[Collection("Engine")]
	public class HotfixGlueTests
	{
		/// <summary>
		/// CLRBindings is internal to the game assembly; the boot calls it from inside.
		/// </summary>
		private static AppDomain InitializedDomain()
		{
			AppDomain app = new AppDomain();
			typeof(Log).Assembly.GetType("ILRuntime.Runtime.Generated.CLRBindings")
				.GetMethod("Initialize").Invoke(null, new object[] { app });
			return app;
		}

		/// <summary>
		/// The test assembly stands in for the hot-fix: it is loaded again as a script assembly.
		/// </summary>
		private static AppDomain ScriptDomain()
		{
			AppDomain app = new AppDomain();
			using (FileStream dll = File.OpenRead(typeof(HotfixGlueTests).Assembly.Location))
			{
				app.LoadAssembly(dll);
			}
			return app;
		}

		[Fact]
		public void RedirectionsCalledOnTheStackReachTheProjectMembers()
		{
			AppDomain app = InitializedDomain();
			ILIntepreter intp = new ILIntepreter(app);

			// A plain lookup that finds no member makes Initialize throw (a null key), but a generic
			// lookup that finds none is skipped silently: FromJson's redirection is called below.
			Assert.True(app.Redirections.ContainsKey(typeof(RebornPerfSamples).GetMethod("Begin", new[] { typeof(string) })));
			string red = HelperTests.CaptureLog(() => intp.CallRedirection(typeof(Log).GetMethod("DebugRed"), "red"));
			Assert.Contains("<color=red>red</color>", red);
			Assert.Equal(LayerMask.NameToLayer("UI"), intp.CallRedirection(typeof(LayerNames).GetMethod("GetLayerInt"), "UI"));

			MethodInfo fromJson = typeof(JsonHelper).GetMethod("FromJson").MakeGenericMethod(typeof(VersionInfo));
			VersionInfo info = (VersionInfo)intp.CallRedirection(fromJson, "{\"apkVersion\":\"1.0.7\"}");
			Assert.Equal("1.0.7", info.apkVersion);

			string folder = Application.streamingAssetsPath;
			Directory.CreateDirectory(folder);
			string bundle = Path.Combine(folder, "ilrfish.assetbundle");
			using (ZipArchive zip = new ZipArchive(File.Create(bundle), ZipArchiveMode.Create))
			{
				zip.CreateEntry("ilrfish.prefab");
			}
			try
			{
				Game.Scene.RemoveComponent<BiosAi>();
				Game.Scene.RemoveComponent<ResourcesComponent>();
				Game.Scene.RemoveComponent<AssetBundleComponent>();
				// Recycling a creature's object arms a pool timer.
				if (Game.Scene.GetComponent<TimerComponent>() == null)
				{
					Game.Scene.AddComponent<TimerComponent>();
				}
				Game.Scene.AddComponent<AssetBundleComponent>();
				Game.Scene.AddComponent<ResourcesComponent>();
				BiosAi biosAi = Game.Scene.AddComponent<BiosAi>();

				MethodInfo addBio = typeof(BiosAi).GetMethod("AddBio");
				bio fish = (bio)intp.CallRedirection(addBio, biosAi, "ilrfish", new Vector3(1, 2, 3), Vector3.forward, 2.5f, 9f, null);
				Assert.Same(fish, biosAi.bios[0]);
				Assert.Equal(new Vector3(1, 2, 3), fish.position);
				Assert.Equal(2.5f, fish.speed);
				Assert.Equal(1, intp.CallRedirection(typeof(BiosAi).GetMethod("BiosCount"), biosAi, "ilrfish"));

				// The field accessors registered for the script's field loads and stores.
				FieldInfo life = typeof(bio).GetField("life");
				object target = fish;
				Assert.Equal(9f, app.FieldGetters[life](ref target));
				app.FieldSetters[life](ref target, 4f);
				Assert.Equal(4f, fish.life);
			}
			finally
			{
				Game.Scene.RemoveComponent<BiosAi>();
				Game.Scene.RemoveComponent<ResourcesComponent>();
				Game.Scene.RemoveComponent<AssetBundleComponent>();
				File.Delete(bundle);
			}
		}

		[Fact]
		public void PrimitiveArgumentsAreReadInlineFromTheirSlots()
		{
			ILIntepreter intp = new ILIntepreter(InitializedDomain());

			long gotLong = 0;
			Action<long> onLong = v => gotLong = v;
			// A long fills both halves of the slot.
			intp.CallRedirection(typeof(Action<long>).GetMethod("Invoke"), onLong, (5L << 40) + 7);
			Assert.Equal((5L << 40) + 7, gotLong);

			float gotFloat = 0;
			Action<float> onFloat = v => gotFloat = v;
			intp.CallRedirection(typeof(Action<float>).GetMethod("Invoke"), onFloat, 0.25f);
			Assert.Equal(0.25f, gotFloat);

			// Only a stored 1 reads as true.
			bool? gotBool = null;
			Action<bool> onBool = v => gotBool = v;
			intp.CallRedirection(typeof(Action<bool>).GetMethod("Invoke"), onBool, true);
			Assert.True(gotBool);
		}

		[Fact]
		public void DisposableAdaptorCallsTheScriptDispose()
		{
			AppDomain app = ScriptDomain();
			ILTypeInstance script = app.Instantiate("Tests.ScriptDisposable");
			IDisposable adaptor = (IDisposable)new IDisposableClassInheritanceAdaptor().CreateCLRInstance(app, script);

			adaptor.Dispose();
			adaptor.Dispose();

			Assert.Equal(2, app.Invoke("Tests.ScriptDisposable", "get_DisposeCount", script));
		}

		[Fact]
		public void GetMethodMatchesNameAndCountAndCachesTheHit()
		{
			AppDomain app = ScriptDomain();
			ILTypeInstance script = app.Instantiate("Tests.ScriptDisposable");

			AdaptHelper.AdaptMethod add = new AdaptHelper.AdaptMethod { Name = "Add", ParamCount = 2 };
			var found = script.Type.GetMethod(add);
			Assert.Equal(5, app.Invoke(found, script, 2, 3));
			Assert.Same(found, add.Method);
			Assert.Same(found, script.Type.GetMethod(add));
		}

		[Fact]
		public void GetMethodThrowsItsMessageForAMissingMethodEachTime()
		{
			ILTypeInstance script = ScriptDomain().Instantiate("Tests.ScriptDisposable");
			AdaptHelper.AdaptMethod missing = new AdaptHelper.AdaptMethod { Name = "Add", ParamCount = 3 };

			Exception e = Assert.Throws<Exception>(() => script.Type.GetMethod(missing));
			Assert.Equal("can't find the method: Tests.ScriptDisposable.Add:System.IDisposable, paramCount=3", e.Message);
			Assert.Null(missing.Method);
			Assert.Throws<Exception>(() => script.Type.GetMethod(missing));
		}

		[Fact]
		public void MessageAdaptorCarriesAScriptMessageThroughProtobuf()
		{
			AppDomain app = ScriptDomain();
			IMessage message = (IMessage)new Adapt_IMessage().CreateCLRInstance(app, app.Instantiate("Tests.ScriptMessage"));

			message.MergeFrom(new byte[] { 8, 42 });

			Assert.Equal(new byte[] { 8, 42 }, message.ToByteArray());
		}
	}

	/// <summary>
	/// A script class seen by the host as IDisposable (loaded through the stand-in AppDomain).
	/// </summary>
	public class ScriptDisposable : IDisposable
	{
		public int DisposeCount { get; private set; }

		public void Dispose()
		{
			this.DisposeCount++;
		}

		public int Add(int a)
		{
			return a;
		}

		public int Add(int a, int b)
		{
			return a + b;
		}
	}

	/// <summary>
	/// A script message with one int32 field (number 1), written by hand as protoc would.
	/// </summary>
	public class ScriptMessage : IMessage
	{
		public int Id;

		public MessageDescriptor Descriptor
		{
			get
			{
				return null;
			}
		}

		public void MergeFrom(CodedInputStream input)
		{
			uint tag;
			while ((tag = input.ReadTag()) != 0)
			{
				if (tag == 8)
				{
					this.Id = input.ReadInt32();
				}
				else
				{
					input.SkipLastField();
				}
			}
		}

		public void WriteTo(CodedOutputStream output)
		{
			if (this.Id != 0)
			{
				output.WriteRawTag(8);
				output.WriteInt32(this.Id);
			}
		}

		public int CalculateSize()
		{
			return this.Id != 0 ? 1 + CodedOutputStream.ComputeInt32Size(this.Id) : 0;
		}
	}
}
