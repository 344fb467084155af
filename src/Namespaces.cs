// Namespaces that the scripts' usings name and that hold no type the game needs.
namespace Renrebex.Unity { }
namespace Renrebex.Promo.UI { }
namespace Renrebex.UI.BubbleTip { }
namespace RunnerRibSkins.Skins { }
namespace Renrebex.ColorSwitch.Models { }
namespace Renrebex.ColorSwitch.Props.BoardProp { }
namespace Renrebex.ColorSwitch.UI.ChallengeButton { }
namespace Renrebex.ColorSwitch.UI.Reward { }
namespace Renrebex.ColorSwitch.UI.BottomPanel { }
namespace Renrebex.ColorSwitch.UI.Menu { }
namespace Renrebex.ColorSwitch.UI.Profile { }
namespace Renrebex.ColorSwitch.Ui.Controller.Message { }
namespace Renrebex.ColorSwitch.Ui.Controller.Map { }
