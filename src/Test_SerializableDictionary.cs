/*
 * Start builds a SerializableDictionary holding two ABC values under key1 and key2 and writes it
 * with GameSerializer to yo.xml.
 */
using UnityEngine;
using System.Collections.Generic;

public class ABC
{
    public int id;
    public string name;
    public List<bool> bools;
}

public class Test_SerializableDictionary : MonoBehaviour
{
    void Start()
    {
        SerializableDictionary<string, ABC> d = new SerializableDictionary<string, ABC>();

        ABC abc = new ABC();
        abc.id = 0;
        abc.name = "a1";
        abc.bools = new List<bool>();

        d.Add("key1", abc);

        // A new instance, so the two keys hold separate objects and not the same one changed.
        abc = new ABC();
        abc.id = 0;
        abc.name = "a2";
        abc.bools = new List<bool>();

        d.Add("key2", abc);


        GameSerializer.SerializeObject(d, "yo.xml");


    }
}
