/*
 * BEGIN and JOY share 0; END (1) bounds a range with one entry.
 */
using UnityEngine;

public enum WALLET_MALL_INDEX
{
	WALLET_MALL_INDEX_BEGIN = 0,
	WALLET_MALL_INDEX_JOY = 0,
	WALLET_MALL_INDEX_END = 1,
};
