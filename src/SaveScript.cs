/*
 * Keeps one persistent SaveScript across scenes that holds the player's save data and the current
 * store prices. It loads and writes that data as a binary file under
 * Application.persistentDataPath. Awake keeps the first instance, wires up its AdScript and
 * Purchaser, and destroys later copies; other scripts reach it through Singleton.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


public class SaveScript : MonoBehaviour {

	public AdScript adScript;
	public Purchaser purchaser;

	public static SaveScript Singleton;

	public bool ShowTutorial = false;



	/// <summary>
	/// BinaryFormatter serializes this class whole, so its fields make up the file layout, and the
	/// fixed array lengths cap how many maps, characters, bikes and tricks can be recorded.
	/// </summary>
	[System.Serializable]
	public class SaveClass
	{
		//Player Data
		public int ActiveChar = 0;
		public int ActiveBike = 0;

		public int Coins = 0;
		public int Gems = 0;

		public int CompletedRuns = 0;

		public int LastUpdate = 0;

		public bool DidRate = false;

		public int GemsBought = 0;

		//Unlocked Maps, Chars and Bikes
		public bool[] OwnedMaps = new bool[15];
		public bool[] OwnedChars = new bool[20];
		public bool[] OwnedBikes = new bool[50];
		public bool[] OwnedTricks = new bool[8];

		public int[] OwnedCharSkills1 = new int[20];
		public int[] OwnedCharSkills2 = new int[20];

		public int[] OwnedBikeSkills1 = new int[50];
		public int[] OwnedBikeSkills2 = new int[50];


	}

	//Only the save data types may be read back from the save file
	sealed class SaveBinder : SerializationBinder
	{
		/// <summary>
		/// Resolves types by full name only. It accepts SaveClass and its bool and int arrays and
		/// throws for anything else, which makes Deserialize fail.
		/// </summary>
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			System.Type[] allowed = { typeof(SaveClass), typeof(bool[]), typeof(int[]) };
			for (int i = 0; i < allowed.Length; i++)
			{
				if (typeName == allowed[i].FullName)
				{
					return allowed[i];
				}
			}
			throw new SerializationException("Unexpected type in save file");
		}
	}

	//Non-Persistent Data
	public SaveClass SaveData = new SaveClass();

	//IAP PRICE
	public string IAPPrice1 = "Not Available";
	public string IAPPrice2 = "Not Available";
	public string IAPPrice3 = "Not Available";

	public string IAPPrice4 = "Not Available";

	/// <summary>
	/// These placeholder prices stay until Purchaser.GetPrices replaces them.
	/// </summary>
	public float IAPPrice1Dec = 0.01f;
	public float IAPPrice2Dec = 0.01f;
	public float IAPPrice3Dec = 0.01f;



	public void Awake()
	{
		// The first instance survives scene loads and becomes Singleton; any later instance
		// destroys its own object.
		if (Singleton==null)
		{
			DontDestroyOnLoad(this.gameObject);
			Singleton = this;
			adScript = this.GetComponent<AdScript>();
			adScript.Initialize();
			purchaser = this.GetComponent<Purchaser>();
		}
		else if (Singleton != this)
		{
			//Happens if leaving to menu
			Destroy(gameObject);
		}
	}




	/// <summary>
	/// A save counts as present once the first map is marked owned.
	/// </summary>
	public bool HasSave()
	{
		//Check for unlocked map?
		return SaveData.OwnedMaps[0];
	}




	//LOAD
	public void LoadToSaveData()
	{
		FileStream savefs = null;
		try
		{
			if (File.Exists(Application.persistentDataPath + "/PlayerData.dat"))
			{
				BinaryFormatter savebf = new BinaryFormatter();
				savebf.Binder = new SaveBinder();
				savefs = File.Open(Application.persistentDataPath + "/PlayerData.dat", FileMode.Open);
				SaveData = savebf.Deserialize(savefs) as SaveClass;

				savefs.Close();
			}
			else
			{
				//No save
			}
		}
		catch (System.Exception)
		{
			// On any load failure, SaveData keeps its previous value. The stream is closed if it
			// was opened, and a null stream only throws into the empty catch.
			try
			{
				savefs.Close();
			}
			catch (System.Exception)
			{

			}

		}

	}


	//SAVE
	public void SaveFromSaveData()
	{
		FileStream savefs = null;
		try
		{
			BinaryFormatter savebf = new BinaryFormatter();
			// File.Create replaces any existing save with the full current SaveData.
			savefs = File.Create(Application.persistentDataPath + "/PlayerData.dat");
			savebf.Serialize(savefs, SaveData);
			savefs.Close();
		}
		catch (System.Exception)
		{
			try
			{
				savefs.Close();
			}
			catch (System.Exception)
			{

			}

		}
	}



}
