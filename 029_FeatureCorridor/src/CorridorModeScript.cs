/*
 * Declares the shared base for corridor-mode feature scripts, which stage reads, writes and resets
 * of a few numeric settings on a network node. Each public entry point checks its value where it
 * has one, clears that setting's DataTable in FeatureData and hands QueueAction a lambda together
 * with the setting's key, a ReadWriteStatus and the node. The lambda calls an abstract Apply or
 * Reset method that a subclass supplies, so the device work happens only when QueueAction runs it.
 * Subclasses report values back through the protected Add*Row helpers, which append to the same
 * tables the constructor builds.
 */
using System;
using Utility;
using CommLayer;
using NetworkLayout;
using CommLayerInterface;

/// <summary>
/// Abstract, so a concrete subclass must implement all ten Apply and Reset hooks before it can be
/// created; the constructor is internal, so only code in this assembly can derive from it.
/// </summary>
internal abstract class CorridorModeScript : FeatureGenerics.Scripts.FeatureScript
{
  /// <summary>
  /// Each Schedule*Reset method follows one pattern: clear the setting's table, then queue the
  /// matching Reset hook, with no value to check.
  /// </summary>
  internal void ScheduleNormalLevelReset ( NetworkLayout.NetworkNode node)   
{ 
		FeatureData [Utility.FeatureSet.CorridorMode.NormalLevel].Clear();
		// Resets are queued as ReadWriteStatus.Upgraded, whereas the Queue* setters below use
		// ReadWriteStatus.Written, so the queue can tell a reset from a plain write of the same
		// key.
		QueueAction(()=>            ResetNormalLevel(node),  Utility.FeatureSet.CorridorMode.NormalLevel, ReadWriteStatus.Upgraded, node);
            }  protected abstract void ResetNormalLevel(NetworkLayout.NetworkNode node);
  internal void ScheduleBackgroundLevelReset ( NetworkLayout.NetworkNode node)   
{ 
		FeatureData [Utility.FeatureSet.CorridorMode.BackgroundLevel].Clear();
		QueueAction(()=>            ResetBackgroundLevel(node),  Utility.FeatureSet.CorridorMode.BackgroundLevel, ReadWriteStatus.Upgraded, node);
            }  protected abstract void ResetBackgroundLevel(NetworkLayout.NetworkNode node);
  internal void ScheduleFadeTimeReset ( NetworkLayout.NetworkNode node)   
{ 
		FeatureData [Utility.FeatureSet.CorridorMode.FadeTime].Clear();
		QueueAction(()=>            ResetFadeTime(node),  Utility.FeatureSet.CorridorMode.FadeTime, ReadWriteStatus.Upgraded, node);
            }  protected abstract void ResetFadeTime(NetworkLayout.NetworkNode node);
  internal void ScheduleProlongTimeReset ( NetworkLayout.NetworkNode node)   
{ 
		FeatureData [Utility.FeatureSet.CorridorMode.ProlongTime].Clear();
		QueueAction(()=>            ResetProlongTime(node),  Utility.FeatureSet.CorridorMode.ProlongTime, ReadWriteStatus.Upgraded, node);
            }  protected abstract void ResetProlongTime(NetworkLayout.NetworkNode node);
  internal void ScheduleActivationTimeReset ( NetworkLayout.NetworkNode node)   
{ 
		FeatureData [Utility.FeatureSet.CorridorMode.ActivationTime].Clear();
		QueueAction(()=>            ResetActivationTime(node),  Utility.FeatureSet.CorridorMode.ActivationTime, ReadWriteStatus.Upgraded, node);
            }  protected abstract void ResetActivationTime(NetworkLayout.NetworkNode node);
  /// <summary>
  /// Accepts only 1 to 255, checked as two separate tests that throw the same ArgumentException.
  /// For example, 0 fails the first test, 256 fails the second and 128 passes both.
  /// </summary>
  internal void QueueNormalLevel ( int normalLevel, NetworkLayout.NetworkNode node)   
{ 
		if ( normalLevel == 0)   
{ 
		
throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "normalLevel", "1-255" ));
		}
  if (normalLevel > 255)   
{ 
		
throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "normalLevel", "1-255" ));
            }FeatureData [Utility.FeatureSet.CorridorMode.NormalLevel].Clear();
            // The table is cleared only after both range checks pass, so a rejected value leaves
            // earlier rows in place. The lambda captures normalLevel and node, so the queued
            // action later uses the values given to this call.
            QueueAction(()=>            ApplyNormalLevel(normalLevel, node),  Utility.FeatureSet.CorridorMode.NormalLevel, ReadWriteStatus.Written, node);
            }  protected abstract void ApplyNormalLevel(int normalLevel, NetworkLayout.NetworkNode node);
  /// <summary>
  /// Same pattern and bounds as QueueNormalLevel, with 0 and anything above 255 rejected, applied
  /// to the background level.
  /// </summary>
  internal void QueueBackgroundLevel ( int backgroundLevel, NetworkLayout.NetworkNode node)   
{ 
		if ( backgroundLevel == 0)   
{ 
		
throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "backgroundLevel", "1-255" ));
		}
  if (backgroundLevel > 255)   
{ 
		
throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "backgroundLevel", "1-255" ));
            }FeatureData [Utility.FeatureSet.CorridorMode.BackgroundLevel].Clear();
            QueueAction(()=>            ApplyBackgroundLevel(backgroundLevel, node),  Utility.FeatureSet.CorridorMode.BackgroundLevel, ReadWriteStatus.Written, node);
            }  protected abstract void ApplyBackgroundLevel(int backgroundLevel, NetworkLayout.NetworkNode node);
  /// <summary>
  /// The lower test here is "&lt; 0" rather than "== 0", so this method rejects only negative
  /// values and values above 65535, for example -1 or 70000. QueueProlongTime and
  /// QueueActivationTime use the same two tests.
  /// </summary>
  internal void QueueFadeTime ( int fadeTime, NetworkLayout.NetworkNode node)   
{ 
		if ( fadeTime <  0 )   
{ 
		
throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "fadeTime", "1-65535" ));
		}
  if (fadeTime > 65535)   
{ 
		
throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "fadeTime", "1-65535" ));
            }FeatureData [Utility.FeatureSet.CorridorMode.FadeTime].Clear();
            QueueAction(()=>            ApplyFadeTime(fadeTime, node),  Utility.FeatureSet.CorridorMode.FadeTime, ReadWriteStatus.Written, node);
            }  protected abstract void ApplyFadeTime(int fadeTime, NetworkLayout.NetworkNode node);
  internal void QueueProlongTime ( int prolongTime, NetworkLayout.NetworkNode node)   
{ 
		if ( prolongTime <  0 )   
{ 
		
throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "prolongTime", "1-65535" ));
		}
  if (prolongTime > 65535)   
{ 
		
throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "prolongTime", "1-65535" ));
            }FeatureData [Utility.FeatureSet.CorridorMode.ProlongTime].Clear();
            // As with the other setters, nothing reaches the node here; ApplyProlongTime runs only
            // when QueueAction invokes the lambda.
            QueueAction(()=>            ApplyProlongTime(prolongTime, node),  Utility.FeatureSet.CorridorMode.ProlongTime, ReadWriteStatus.Written, node);
            }  protected abstract void ApplyProlongTime(int prolongTime, NetworkLayout.NetworkNode node);
  internal void QueueActivationTime ( int activationTime, NetworkLayout.NetworkNode node)   
{ 
		if ( activationTime <  0 )   
{ 
		
throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "activationTime", "1-65535" ));
		}
  if (activationTime > 65535)   
{ 
		
throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, "activationTime", "1-65535" ));
            }FeatureData [Utility.FeatureSet.CorridorMode.ActivationTime].Clear();
            QueueAction(()=>            ApplyActivationTime(activationTime, node),  Utility.FeatureSet.CorridorMode.ActivationTime, ReadWriteStatus.Written, node);
            }  protected abstract void ApplyActivationTime(int activationTime, NetworkLayout.NetworkNode node);


        /// <summary>
        /// Builds one DataTable per setting, each holding a single int column, before any Queue or
        /// Schedule call can clear or fill them. The tables must exist by then, because those
        /// methods index FeatureData by the same keys.
        /// </summary>
        internal CorridorModeScript(ICommunicationManager commManager) : base(commManager, null)
        {
            // The key, the table name and the column name are all the same FeatureSet constant, so
            // a later lookup by that one key finds both the table and its column.
            FeatureData.Add(FeatureSet.CorridorMode.NormalLevel, new System.Data.DataTable(Utility.FeatureSet.CorridorMode.NormalLevel));
		FeatureData[Utility.FeatureSet.CorridorMode.NormalLevel].Columns.Add(Utility.FeatureSet.CorridorMode.NormalLevel, typeof(int));
		FeatureData.Add(FeatureSet.CorridorMode.BackgroundLevel, new System.Data.DataTable(Utility.FeatureSet.CorridorMode.BackgroundLevel));
		FeatureData[Utility.FeatureSet.CorridorMode.BackgroundLevel].Columns.Add(Utility.FeatureSet.CorridorMode.BackgroundLevel, typeof(int));
		// FadeDelayTime gets a table here just like the other settings.
		FeatureData.Add(FeatureSet.CorridorMode.FadeDelayTime, new System.Data.DataTable(Utility.FeatureSet.CorridorMode.FadeDelayTime));
		FeatureData[Utility.FeatureSet.CorridorMode.FadeDelayTime].Columns.Add(Utility.FeatureSet.CorridorMode.FadeDelayTime, typeof(int));
		FeatureData.Add(FeatureSet.CorridorMode.FadeTime, new System.Data.DataTable(Utility.FeatureSet.CorridorMode.FadeTime));
		FeatureData[Utility.FeatureSet.CorridorMode.FadeTime].Columns.Add(Utility.FeatureSet.CorridorMode.FadeTime, typeof(int));
		FeatureData.Add(FeatureSet.CorridorMode.ProlongTime, new System.Data.DataTable(Utility.FeatureSet.CorridorMode.ProlongTime));
		FeatureData[Utility.FeatureSet.CorridorMode.ProlongTime].Columns.Add(Utility.FeatureSet.CorridorMode.ProlongTime, typeof(int));
		FeatureData.Add(FeatureSet.CorridorMode.ActivationTime, new System.Data.DataTable(Utility.FeatureSet.CorridorMode.ActivationTime));
		FeatureData[Utility.FeatureSet.CorridorMode.ActivationTime].Columns.Add(Utility.FeatureSet.CorridorMode.ActivationTime, typeof(int)); }



        /// <summary>
        /// Rows.Add with a single value fills the table's one int column, so each call appends one
        /// reading. Because the Queue and Schedule methods clear the table first, rows added after
        /// that call belong to the newest queued operation.
        /// </summary>
        protected void AddNormalLevelRow(int normalLevel)
        {
            FeatureData[Utility.FeatureSet.CorridorMode.NormalLevel].Rows.Add(normalLevel);
        }
        protected void AddBackgroundLevelRow(int backgroundLevel)
        {
            FeatureData[Utility.FeatureSet.CorridorMode.BackgroundLevel].Rows.Add(backgroundLevel);
        }
        protected void AddFadeTimeRow(int fadeTime)
        {
            FeatureData[Utility.FeatureSet.CorridorMode.FadeTime].Rows.Add(fadeTime);
        }
        protected void AddProlongTimeRow(int prolongTime)
        {
            FeatureData[Utility.FeatureSet.CorridorMode.ProlongTime].Rows.Add(prolongTime);
        }
        /// <summary>
        /// Last of the row helpers; each one writes to the table with the same key that its
        /// matching Queue method clears.
        /// </summary>
        protected void AddActivationTimeRow(int activationTime)
        {
            FeatureData[Utility.FeatureSet.CorridorMode.ActivationTime].Rows.Add(activationTime);
        }
}
