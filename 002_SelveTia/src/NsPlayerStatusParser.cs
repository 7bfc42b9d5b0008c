/*
 * Fills an NsPlayerStatusScript with per-level stat tables from a decrypted CSV resource. Load
 * clears the script, skips the header row, and reads rows until ReadCSV gives null or an empty
 * row. Rows with a blank level cell are skipped, and every other row feeds six stat/cost column
 * pairs to ParseStatus, which appends one entry to that stat's list.
 */
using System;
using System.Collections.Generic;

public class NsPlayerStatusParser
{
	//레벨 구조

	private enum NsParsingOrder
	{
		Level,

		Evade,
		EvadeCost,

		OpportunityAttack,
		OpportunityAttackCost,

		HP,
		HPCost,

		Money,
		MoneyCost,

		FeverTime,
		FeverTimeCost,

		CrazyComboTime,
		CrazyComboTimeCost,

		Max
	}

	public static bool Load( NsPlayerStatusScript script )
	{
		script.Clear();

		byte[] src = NsSecurity.LoadBytesDecrypt( "ScriptEncrypted/playerStatus" );
		ByteReader reader = new ByteReader( src );

		//Comment
		reader.ReadCSV();

		UInt32 line = 0;

		for( ;; ++line )
		{
			BetterList<string> values = reader.ReadCSV();

			if( values == null || values.size == 0 )
			{
				break;
			}

			if( string.IsNullOrEmpty( values[(int)NsParsingOrder.Level] ) )
			{
				continue;
			}

			ParseStatus( values, NsParsingOrder.Evade			, NsParsingOrder.EvadeCost			, script.evasion );
			ParseStatus( values, NsParsingOrder.OpportunityAttack, NsParsingOrder.OpportunityAttackCost, script.opportunityAttack );
			ParseStatus( values, NsParsingOrder.HP				, NsParsingOrder.HPCost				, script.hp );
			ParseStatus( values, NsParsingOrder.Money			, NsParsingOrder.MoneyCost			, script.money );

			ParseStatus( values, NsParsingOrder.FeverTime, NsParsingOrder.FeverTimeCost, script.feverTime );
			ParseStatus( values, NsParsingOrder.CrazyComboTime, NsParsingOrder.CrazyComboTimeCost, script.crazyComboTime );
		}

		return true;
	}

	static void ParseStatus( BetterList<string> line, NsParsingOrder parseStatus, NsParsingOrder parseCost, List<NsUpgradableStatus> targetList )
	{
		// -1 is both the fallback and the skip marker, so a blank, unparsable or literal -1 cell
		// adds no entry, and that list can end up shorter than the row count.
		float nextStatus = NsStringUtil.ToFloat( line[(int)parseStatus], -1f );

		if( nextStatus != -1f )
		{
			//파싱에 성공했다
			NsUpgradableStatus newStatus = new NsUpgradableStatus();

			newStatus.status = nextStatus;
			newStatus.cost = NsStringUtil.ToUInt( line[(int)parseCost], 0 );

			targetList.Add( newStatus );
		}
	}
}
