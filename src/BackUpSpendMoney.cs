/*
 * Holds two integer coin counts in a form that serialization can store.
 */
using System;

[Serializable]
public class BackUpSpendMoney
{
	public int coins;
	public int pcoins;
}
