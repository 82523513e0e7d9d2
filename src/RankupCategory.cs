/*
 * Fills one row of a rank-up summary with a category name, the before and after values, an
 * optional gain, and an arrow.
 */
using UnityEngine;

public class RankupCategory : MonoBehaviour
{
	public UILabel categoryLabel;
	public UILabel beforeLabel;
	public UILabel afterLabel;
	public UILabel gainLabel;
	public GameObject arrowSprite;
	
	
	public void SetRank(int before, int after, int gain)
	{
		// Passes a gain of 0, so the row shows no gain text whatever gain is passed in.
		this.categoryLabel.text = "[b2ff00]HR[ffffff]";
		
		SetValue(before, after, 0);
	}
	
	
	public void SetAura(int before, int after, int gain)
	{
		this.categoryLabel.text = GlobalObject.instance.homeStringList.GetString(HomeMissionEnum.RankupCategoryAura);
		SetValue(before, after, gain);
	}
	
	
	public void SetCost(int before, int after, int gain)
	{
		this.categoryLabel.text = GlobalObject.instance.homeStringList.GetString(HomeMissionEnum.RankupCategoryCost);
		SetValue(before, after, gain);
	}
	
	
	private void SetValue(int before, int after, int gain)
	{
		beforeLabel.text = before.ToString();
		afterLabel.text = after.ToString();
		
		if(gain > 0)
		{
			// Positive gains read like "(+5)". Zero or negative gains leave the label empty.
			gainLabel.text = string.Format("(+{0})", gain);
		}
		else
		{
			gainLabel.text = string.Empty;
		}
		
		arrowSprite.SetActive(true);
	}
	
	
	/// <summary>
	/// Blanks every label and hides the arrow, leaving the row empty.
	/// </summary>
	public void Reset()
	{
		categoryLabel.text = string.Empty;
		beforeLabel.text = string.Empty;
		afterLabel.text = string.Empty;
		gainLabel.text = string.Empty;
		arrowSprite.SetActive(false);
	}
}
