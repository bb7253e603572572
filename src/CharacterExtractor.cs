/*
 * Binds DataExtractor to CharacterInterface components and CharacterData.
 */
using UnityEngine;

public class CharacterExtractor : DataExtractor<CharacterInterface, CharacterData> {
}
