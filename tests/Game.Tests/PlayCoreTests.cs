/*
 * Checks core play pieces in isolation: a level's finish trigger, the health counter with its
 * death callback, and a projectile hitting an enemy under a cooldown. Contacts are made with
 * Physics2D.touch between named objects, and time advances through PlayerLoop.
 */
using Assets.Code;
using Assets.Code.Cars;
using Assets.Code.SolvoNor;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class PlayCoreTests {
    public PlayCoreTests() => PlayerLoop.reset();

    [Fact]
    public void aLevelIsWonWhenACarTouchesItsFinishOnlyAfterItsStart() {
      var level = Placeholders.create<Level>();
      var car = Placeholders.create<BaseCarWithWheels>();
      var finish = level.transform.Find("_finish").gameObject;
      // Touching the finish before start leaves the result incomplete; the same touch after start
      // wins the level.
      Physics2D.touch(car.gameObject, finish);
      Assert.False(level.result.isCompleted);
      level.start();
      Physics2D.touch(car.gameObject, finish);
      Assert.Equal(F.some(Level.Result.Won), level.result.value);
    }

    [Fact]
    public void theHitThatTakesTheLastHealthKillsTheCarOnceAndAReviveFillsItAgain() {
      var deaths = 0;
      var health = new HealthManager(3, () => deaths++);
      // 3 − 2 leaves 1, and the next 2 ends at 0 without wrapping the unsigned value. The further
      // 1 at 0 does not call the death callback a second time.
      health.damage(2);
      health.damage(2);
      health.damage(1);
      Assert.Equal(0u, health.currentHealth.value);
      Assert.Equal(1, deaths);
      health.revive();
      Assert.Equal(3u, health.currentHealth.value);
    }

    [Fact]
    public void aProjectileDamagesATargetableEnemyOncePerCooldownUntilItIsDestroyed() {
      // A one-second cooldown, set through the serialized option fields.
      var cooldown = new UnityOptionDuration().with("_isSome", true).with("_value", Duration.fromSeconds(1));
      var projectile = Placeholders.create<SolvoNorProjectile>().with("damage", 60u).with("cooldown", cooldown);
      var hitZone = projectile.GetComponentInChildren<TriggerEnter2D>().gameObject;
      hitZone.AddComponent<BoxCollider2D>().isTrigger = true;
      var enemy = Placeholders.create<SolvoNorEnemy>();
      enemy.gameObject.AddComponent<BoxCollider2D>();
      enemy.tag = unity_setting_handles.Tags.Targetable;
      PlayerLoop.runFrame();

      // Two touches fall inside the cooldown. A bar at 0.4 after a 60-damage hit means only one
      // hit landed, since a second one would have emptied it.
      Physics2D.touch(hitZone, enemy.gameObject);
      Physics2D.touch(hitZone, enemy.gameObject);
      Assert.Equal(0.4f, enemy.GetComponentInChildren<UnityEngine.UI.Image>().fillAmount, 3);
      // Once the one-second cooldown has passed, a third touch hits again and kills the enemy.
      // Destruction happens on the next frame, after which Unity's equality reports the object as
      // null.
      PlayerLoop.runFor(1.1f);
      Physics2D.touch(hitZone, enemy.gameObject);
      Assert.True(enemy.dead.isCompleted);
      PlayerLoop.runFrame();
      Assert.True(enemy == null);
    }
  }
}
