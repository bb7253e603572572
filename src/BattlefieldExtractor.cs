/*
 * Binds DataExtractor to BattlefieldInterface components and BattlefieldData.
 */
using UnityEngine;

public class BattlefieldExtractor : DataExtractor<BattlefieldInterface, BattlefieldData> {
}
