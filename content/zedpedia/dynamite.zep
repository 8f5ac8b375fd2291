{
Dynamite
Mercenaries
1
zedphoto
0
0
}
{
Remote-detonated charges.
}
