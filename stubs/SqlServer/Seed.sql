-- Seed data for trying the program and for the tests (loaded by run/start.sh after the schema).
-- No licence; MAXUSERCOUNT is left without a value (the code then allows one user).
SET search_path = dbo, public;

INSERT INTO departman (kodu, adi) VALUES ('1', 'Plaj'), ('2', 'Restoran');
INSERT INTO masa (depkodu, masano, masagrup, sezlong) VALUES
    ('1', 'P1', 'Ön Sıra', true), ('1', 'P2', 'Ön Sıra', true), ('1', 'P3', 'Arka Sıra', false),
    ('2', 'R1', 'Salon', false), ('2', 'R2', 'Salon', false), ('2', 'R3', 'Teras', false);
INSERT INTO parametreler (uygulamamodu, usesezlong, usecart, useadd, usecallgarson) VALUES (1, 'true', 'false', 'true', 'true');
INSERT INTO odemeturu (odemeturu, odemeadi, dept) VALUES ('Nakit', 'Nakit', '1,2'), ('Kredi', 'Kredi Kartı', '1,2'), ('Oda', 'Odaya Yaz', '1');

INSERT INTO garsongrup (grupadi, maxusercount) VALUES ('Garsonlar', NULL), ('Şefler', NULL);
INSERT INTO garsonyetki (ggrupid, islemadi, yetkivar) VALUES
    (1, 'CEK ACMA', 1), (1, 'CEK KAPAT', 1), (1, 'SATIR IADE IPTAL', 0), (1, 'FIYAT DEGISTIR', 0),
    (1, 'ADISYON YAZ', 1), (1, 'MASA TRANSFER', 1), (1, 'Masa BOL', 1), (1, 'MASA BIRLESTIR', 0), (1, 'RAPOR', 1),
    (2, 'CEK ACMA', 1), (2, 'CEK KAPAT', 1), (2, 'SATIR IADE IPTAL', 1), (2, 'FIYAT DEGISTIR', 1),
    (2, 'ADISYON YAZ', 1), (2, 'MASA TRANSFER', 1), (2, 'Masa BOL', 1), (2, 'MASA BIRLESTIR', 1);
INSERT INTO garson (gkodu, gadi, gsifre, depkodu, ggrupid, elpos, pos) VALUES
    ('G01', 'Ahmet', '1234', '1', 1, true, false), ('G02', 'Ayşe', '5678', '2', 2, true, true);

INSERT INTO stokgrup (kodu, adi, turu) VALUES ('01', 'İçecekler', 'URUN'), ('02', 'Yemekler', 'URUN'), ('99', 'Hammadde', 'HAMMADDE');
INSERT INTO stok (stokgrupid, kodu, adi, sfiyat, sfiyat1, birim, sdepart, kalori, hazirlik, pisirmesure, sunumsure, sunumsicaklik) VALUES
    (1, 'S01', 'Ayran', 15, 15, 'TL', NULL, '70', 'Soğuk servis', NULL, 1, 4),
    (1, 'S02', 'Kola', 25, 25, 'TL', '1,2', '140', NULL, NULL, 1, 4),
    (2, 'S03', 'Hamburger', 120, 120, 'TL', '2', '650', 'Izgara köfte', 12, 15, 70),
    (2, 'S04', 'Tost', 60, 60, 'TL', '1', '350', NULL, 5, 7, 60),
    (3, 'S99', 'Un', 10, 10, 'TL', NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO ufiyat (stokid, depart, fiyat) VALUES (2, '1', 30);
INSERT INTO ozellik (adi, fiyati, stokid, kodu) VALUES ('Ekstra peynir', 10, 3, 'O1'), ('Soğan', 0, 3, 'O2');

INSERT INTO misafir (kno, odano, misafiradi, vip, gelis, ayrilis, bakiye, "limit") VALUES
    ('K1001', '101', 'Ali Veli', 'VIP', '2026-12-10', '2026-12-20', 250.5, 1000),
    ('K1002', '102', 'Zeynep Kaya', '', '2026-12-12', '2026-12-15', 0, 500);
