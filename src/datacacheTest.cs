/*
 * Exercises DataSave from Start. It sets and reads entries, pushes them, and inside the push
 * callback clears the cache and pulls the data back. It then checks a null value, and after a 30
 * second delay writes one key in a burst and another twice, 31 real seconds apart. Because Push is
 * asynchronous, the ClearCache and null test after it run before the push callback does.
 */
using AlreNor.Libs.JSON;
using AlreNor.Services.CustomUserData;
using AlreNor.Services.DevTools;
using AlreNor.Services.DevTools.Request;
using UnityEngine;

public class datacacheTest : MonoBehaviour
{
	
	void Start ()
	{
		MyClass obj = new MyClass(true,"Tessssst"); 
		DataSave.Set("key_test", obj);
		DataSave.Set("key_test2", new MyClass(true, "Tessssst"));
		DataSave.Set("key_test3", new MyClass(true, "Tessssst"));
		
		Debug.Log("PRE PULL TEST_KEY DATA → " + DataSave.Get<MyClass>("key_test"));
		Debug.Log("PRE PULL TEST_KEY DATA → " + DataSave.Get<MyClass>("key_test2"));
		Debug.Log("PRE PULL TEST_KEY DATA → " + DataSave.Get<MyClass>("key_test3"));

		// Checks SHOULD_BE_HERE before it is set below, so a hit here can only come from data
		// stored earlier.
		Debug.Log("EXIST FROM CACHE → " + (!DataSave.Exist("SHOULD_BE_HERE") ? " but it's not" : DataSave.Get<MyClass>("SHOULD_BE_HERE").ToString()));

		MyClass obj2 = new MyClass(false, "SHOULD BE PRIVATE"); 
		DataSave.Set<MyClass>("SHOULD_BE_HERE", obj2);

		DataSave.Push()
			.Then((APIResponse okPush) =>
			{
				// Cleared before the reads below, so they run against an empty cache until Pull
				// resolves.
				DataSave.ClearCache();
				
				Debug.Log("PUSH → ok");
				Debug.Log("TEST_KEY EXIST → " + DataSave.Exist("key_test"));
				Debug.Log("TEST_KEY DATA → " + DataSave.Get<MyClass>("key_test"));

				DataSave.Pull()
					.Then((APIResponse okPull) =>
					{
						Debug.Log("PULL → ok");
					
						Debug.Log("POST PULL TEST_KEY EXIST → " + DataSave.Exist("key_test"));
						Debug.Log("POST PULL TEST_KEY DATA → " + DataSave.Get<MyClass>("key_test"));
						Debug.Log("POST PULL TEST_KEY DATA → " + DataSave.Get<MyClass>("key_test2"));
						Debug.Log("POST PULL TEST_KEY DATA → " + DataSave.Get<MyClass>("key_test3"));
					
					})
					.Catch(Debug.LogError);
			})
			.Catch(Debug.LogError);

		DataSave.ClearCache();
		
		DataSave.Set<MyClass>("test_null", null);

		Debug.Log("TEST NULL →" + DataSave.Exist("test_null"));
		Debug.Log("TEST NULL DATA →" + DataSave.Get<MyClass>("test_null"));

		// The action captures i, so the loop writes 1 through 10 to the same key and leaves it
		// holding 10.
		int i = 1;
		Sequence.Create()
			.AddDelay(30)
			.AddSequence(Sequence.Create()
				.AddAction(() =>
				{
					while (i <= 10)
					{
						DataSave.Set<int>("test_push", i);
						i++;
					}
				}))
			.AddSequence(Sequence.Create()
				.AddAction(() =>
				{
					DataSave.Set<int>("test_push_date_time", 1);
				})
				.AddRealTimeDelay(31)
				.AddAction(() =>
				{
					DataSave.Set<int>("test_push_date_time", 2);
				}))
			.Run();
		
	}
}

class MyClass
{
	public string test;
	public bool boolTest;
	private bool _boolTest;

	public MyClass()
	{
		
	}

	public MyClass(bool boolTest, string test)
	{
		this.boolTest = boolTest;
		this._boolTest = boolTest;
		this.test = test;
	}
}
