/*
 * An ObjectPool specialised to Enemy that adds no members of its own.
 */
using Sfs2X.Entities;
using UnityEngine;

public class EnemyPool : ObjectPool<Enemy>
{

}
