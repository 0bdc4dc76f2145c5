using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;  
using System.Runtime.Serialization;

/// <summary>
/// 容器工具类型
/// </summary>
class Cita_Tools  {

	/// <summary>
	/// 对象的深拷贝
	/// </summary>
	/// <returns>The clone.</returns>
	/// <param name="RealObject">Real object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Clone<T>(T RealObject) { 
		// Deep copy through BinaryFormatter: T and everything it references must be marked
		// Serializable or Serialize throws, as Cita_TableData and Cita_PlayerData are.
		using (Stream objectStream = new MemoryStream()) { 
			//利用 System.Runtime.Serialization序列化与反序列化完成引用对象的复制  
			IFormatter formatter = new BinaryFormatter(); 
			
			formatter.Serialize(objectStream, RealObject); 
			// The stream is rewound after writing, otherwise Deserialize would read from the end.
			objectStream.Seek(0, SeekOrigin.Begin); 
			return (T)formatter.Deserialize(objectStream); 
		}


	}

	/// <summary>
	/// 获得一个随机数
	/// </summary>
	/// <returns>The random.</returns>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	public static int Random(int min,int max){
		
		// Seeds a fresh Random from four Guid bytes, so calls made close together do not share a
		// clock-based seed.
		byte[] bytes = System.Guid.NewGuid().ToByteArray();  
		int seed =  System.BitConverter.ToInt32(bytes, 0);  
		// max is exclusive: Random(0, 3) returns 0, 1 or 2; min equal to max returns min, and min
		// greater than max throws.
		int rand = new System.Random(seed).Next(min,max); 
		return rand;
	}
}
