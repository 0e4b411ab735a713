/// <summary>
/// Serializable record of how many trial uses remain for one feature.
/// </summary>
[System.Serializable]
public class FeatureTrial
{
	public string featureID;
	public int numTrialsLeft;

	public FeatureTrial()
	{
	}

	public FeatureTrial(string featureID, int numTrialsLeft)
	{
		this.featureID = featureID;
		this.numTrialsLeft = numTrialsLeft;
	}
}
