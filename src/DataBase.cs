/*
 * Lazy singleton. The first Instance access loads the Questions bytes asset and deserializes the
 * question list once; later accesses reuse that list.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// The questions of every faction, read once from Resources/Questions.bytes.
public class DataBase
{
	public const string QUESTIONS_FILE = "Questions";

	private static DataBase _instance;

	public static DataBase Instance
	{
		get
		{
			if (_instance == null)
				_instance = new DataBase();
			return _instance;
		}
	}

	public List<Question> Questions;

	private DataBase()
	{
		TextAsset file = Resources.Load<TextAsset>(QUESTIONS_FILE);
		using (BinaryReader reader = new BinaryReader(new MemoryStream(file.bytes)))
			Questions = Serializer.DeserializeQuestions(reader);
	}
}
