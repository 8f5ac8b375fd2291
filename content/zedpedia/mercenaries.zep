{
Mercenaries
Mercenaries
-1
zedphoto
0
0
}
{
Squads you can hire for the city missions.
}
