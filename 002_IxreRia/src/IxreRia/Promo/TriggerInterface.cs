/*
 * What a promotion does when it is tapped (TriggerInterface and its kinds) and the buttons a
 * reward popup can show.
 */
using System.Collections;

namespace IxreRia.Promo
{
	public delegate void StartEventHandler();
	public delegate void CompleteEventHandler();

	public enum TriggerType { LevelPack, Product, Factory, Clickity, Video, CrossPromote }

	public enum RewardButtons { Video, Ok, Store }

	public interface TriggerInterface
	{
		event StartEventHandler StartDelegate;
		event CompleteEventHandler EndDelegate;
		void CreatePopup();
		void CreateTrigger(IDictionary items);
		void RunTrigger();
		void RewardTrigger();
	}
}
