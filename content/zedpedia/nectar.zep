{
Zed Bait
Mercenaries
5
zedphoto
0
0
}
{
Military-grade Zed attractant.
}
