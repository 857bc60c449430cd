/// <summary> 実績の報酬を受け取る直前の通知 </summary>
public delegate void AchieveGainEventCallback();
