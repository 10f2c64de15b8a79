/*
 * Holds one CampaignData and one CampaignDataList that the whole game shares, created on first
 * use.
 */
using UnityEngine;

public static class Campaign
{
	public static CampaignData campaignData = new CampaignData();
	public static CampaignDataList dataList = new CampaignDataList();
}
